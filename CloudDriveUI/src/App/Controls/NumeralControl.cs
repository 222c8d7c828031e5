/*
 * Windows Forms badge that paints a number centred inside a one-pixel black circle outline;
 * setting Numeral repaints it at once.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace App.Controls
{
	[DesignerGenerated]
    internal sealed class NumeralControl : UserControl
	{
		private IContainer components;

		/// <summary>
		/// A byte, so values run from 0 to 255 and show at most three digits; defaults to 1.
		/// </summary>
		private byte numeral;

		public byte Numeral
		{
			get
			{
				byte result = numeral;
				return result;
			}
			set
			{
				numeral = value;
				// Refresh invalidates and repaints synchronously, so the new number shows before
				// the setter returns.
				Refresh();
			}
		}

        public NumeralControl()
        {
            numeral = 1;
            InitializeComponent();
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this.components != null)
                    this.components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.WhiteSmoke;
            this.DoubleBuffered = true;
            this.Font = new Font("Segoe UI Light", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.MinimumSize = new Size(50, 50);
            this.Name = "Numeral";
            this.Size = new Size(77, 77);
            this.ResumeLayout(false);
        }

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
			e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			var pen = new Pen(Brushes.Black, 1.0f);
			var graphics = e.Graphics;
			var pen2 = pen;
			var x = 0;
			var y = 0;
            var clientSize = ClientSize;
			// One pixel is subtracted so the right and bottom edges of the outline stay inside the
			// client area: a 77 by 77 control gets a 76 by 76 ellipse at 0,0.
			var width = clientSize.Width - 1;
			clientSize = ClientSize;
			graphics.DrawEllipse(pen2, x, y, width, clientSize.Height - 1);
			// Digits are drawn at a fixed size of 20 in the control's font family, whatever the
			// Font property's size.
			var font = new Font(Font.FontFamily, 20);
			var graphics2 = e.Graphics;
			var text = Numeral.ToString();
			var sizeF = graphics2.MeasureString(text, font);
			clientSize = ClientSize;
			// A 77-pixel-wide control and text measuring 30 pixels give x = 23.5.
			var x2 = (clientSize.Width - sizeF.Width) / 2.0f;
            clientSize = ClientSize;
            var point = new PointF(x2, (clientSize.Height - sizeF.Height) / 2.0f);
            e.Graphics.DrawString(Numeral.ToString(), font, Brushes.Black, point);
        }

    }
}
