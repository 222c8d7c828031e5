using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace CloudDriveUI.UI
{
	[DesignerGenerated()]
	internal sealed partial class Console : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		// Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Console));

            this.ToolStripContainerMain = new System.Windows.Forms.ToolStripContainer();
            this.TextBoxMain = new System.Windows.Forms.TextBox();
            this.ToolStrip1 = new System.Windows.Forms.ToolStrip();
            this.ToolStripButtonTracingEnabled = new System.Windows.Forms.ToolStripButton();
            this.ToolStripButtonAutoScroll = new System.Windows.Forms.ToolStripButton();
            this.ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripDropDownButtonLogDetail = new System.Windows.Forms.ToolStripDropDownButton();
            this.ToolStripContainerMain.ContentPanel.SuspendLayout();
            this.ToolStripContainerMain.TopToolStripPanel.SuspendLayout();
            this.ToolStripContainerMain.SuspendLayout();
            this.ToolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ToolStripContainerMain
            // 
            this.ToolStripContainerMain.ContentPanel.Controls.Add(this.TextBoxMain);
            this.ToolStripContainerMain.ContentPanel.Size = new System.Drawing.Size(988, 516);
            this.ToolStripContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ToolStripContainerMain.Location = new System.Drawing.Point(10, 10);
            this.ToolStripContainerMain.Name = "ToolStripContainerMain";
            this.ToolStripContainerMain.Size = new System.Drawing.Size(988, 541);
            this.ToolStripContainerMain.TabIndex = 1;
            this.ToolStripContainerMain.Text = "ToolStripContainer1";
            this.ToolStripContainerMain.TopToolStripPanel.Controls.Add(this.ToolStrip1);
            // 
            // TextBoxMain
            // 
            this.TextBoxMain.BackColor = System.Drawing.Color.White;
            this.TextBoxMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TextBoxMain.Font = new System.Drawing.Font("Consolas", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TextBoxMain.Location = new System.Drawing.Point(0, 0);
            this.TextBoxMain.Multiline = true;
            this.TextBoxMain.Name = "TextBoxMain";
            this.TextBoxMain.ReadOnly = true;
            this.TextBoxMain.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.TextBoxMain.Size = new System.Drawing.Size(988, 516);
            this.TextBoxMain.TabIndex = 1;
            // 
            // ToolStrip1
            // 
            this.ToolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.ToolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolStrip1.Items.AddRange(new ToolStripItem[] {
            this.ToolStripButtonTracingEnabled,
            this.ToolStripButtonAutoScroll,
            this.ToolStripSeparator1,
            this.ToolStripDropDownButtonLogDetail});
            this.ToolStrip1.Location = new System.Drawing.Point(3, 0);
            this.ToolStrip1.Name = "ToolStrip1";
            this.ToolStrip1.Size = new System.Drawing.Size(353, 25);
            this.ToolStrip1.TabIndex = 0;
            // 
            // ToolStripButtonTracingEnabled
            // 
            this.ToolStripButtonTracingEnabled.CheckOnClick = true;
            this.ToolStripButtonTracingEnabled.Image = global::CloudDriveUI.Properties.Resources2.checkbox_16xLG;
            this.ToolStripButtonTracingEnabled.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolStripButtonTracingEnabled.Name = "ToolStripButtonTracingEnabled";
            this.ToolStripButtonTracingEnabled.Size = new System.Drawing.Size(149, 22);
            this.ToolStripButtonTracingEnabled.Text = "Service tracing enabled";
            // 
            // ToolStripButtonAutoScroll
            // 
            this.ToolStripButtonAutoScroll.Checked = true;
            this.ToolStripButtonAutoScroll.CheckOnClick = true;
            this.ToolStripButtonAutoScroll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ToolStripButtonAutoScroll.Image = global::CloudDriveUI.Properties.Resources2.move_to_bottom;
            this.ToolStripButtonAutoScroll.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolStripButtonAutoScroll.Margin = new System.Windows.Forms.Padding(2, 1, 2, 2);
            this.ToolStripButtonAutoScroll.Name = "ToolStripButtonAutoScroll";
            this.ToolStripButtonAutoScroll.Size = new System.Drawing.Size(84, 22);
            this.ToolStripButtonAutoScroll.Text = "Auto scroll";
            // 
            // ToolStripSeparator1
            // 
            this.ToolStripSeparator1.Name = "ToolStripSeparator1";
            this.ToolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // ToolStripDropDownButtonLogDetail
            // 
            this.ToolStripDropDownButtonLogDetail.Image = global::CloudDriveUI.Properties.Resources2.CheckBoxList_727;
            this.ToolStripDropDownButtonLogDetail.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolStripDropDownButtonLogDetail.Name = "ToolStripDropDownButtonLogDetail";
            this.ToolStripDropDownButtonLogDetail.Size = new System.Drawing.Size(107, 22);
            this.ToolStripDropDownButtonLogDetail.Text = "Tracing levels";
            // 
            // Console
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 561);
            this.Controls.Add(this.ToolStripContainerMain);
            this.DoubleBuffered = true;
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Name = "Console";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Service Log";
            this.ToolStripContainerMain.ContentPanel.ResumeLayout(false);
            this.ToolStripContainerMain.ContentPanel.PerformLayout();
            this.ToolStripContainerMain.TopToolStripPanel.ResumeLayout(false);
            this.ToolStripContainerMain.TopToolStripPanel.PerformLayout();
            this.ToolStripContainerMain.ResumeLayout(false);
            this.ToolStripContainerMain.PerformLayout();
            this.ToolStrip1.ResumeLayout(false);
            this.ToolStrip1.PerformLayout();
            this.ResumeLayout(false);

		}

		internal ToolStripContainer ToolStripContainerMain
		{
			get
			{
				return _ToolStripContainerMain;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripContainerMain = value;
			}
		}
		private ToolStripContainer _ToolStripContainerMain;
		internal TextBox TextBoxMain
		{
			get
			{
				return _TextBoxMain;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TextBoxMain = value;
			}
		}
		private TextBox _TextBoxMain;
		internal ToolStrip ToolStrip1
		{
			get
			{
				return _ToolStrip1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStrip1 = value;
			}
		}
		private ToolStrip _ToolStrip1;
		internal ToolStripButton ToolStripButtonAutoScroll
		{
			get
			{
				return _ToolStripButtonAutoScroll;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripButtonAutoScroll = value;
			}
		}
		private ToolStripButton _ToolStripButtonAutoScroll;
		internal ToolStripSeparator ToolStripSeparator1
		{
			get
			{
				return _ToolStripSeparator1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripSeparator1 = value;
			}
		}
		private ToolStripSeparator _ToolStripSeparator1;
		internal ToolStripDropDownButton ToolStripDropDownButtonLogDetail
		{
			get
			{
				return _ToolStripDropDownButtonLogDetail;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripDropDownButtonLogDetail = value;
			}
		}
		private ToolStripDropDownButton _ToolStripDropDownButtonLogDetail;
		internal ToolStripButton ToolStripButtonTracingEnabled
		{
			get
			{
				return _ToolStripButtonTracingEnabled;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler = ToolStripButtonTracingEnabled_CheckedChanged;
				if (_ToolStripButtonTracingEnabled != null)
				{
					_ToolStripButtonTracingEnabled.CheckedChanged -= handler;
				}

				_ToolStripButtonTracingEnabled = value;
				if (_ToolStripButtonTracingEnabled != null)
				{
					_ToolStripButtonTracingEnabled.CheckedChanged += handler;
				}
			}
		}
		private ToolStripButton _ToolStripButtonTracingEnabled;

        private CoveUtil.OmniStore.Accessors.SingleItem<CloudDriveComm.Info.TraceInfo> TraceItem
        {
            get
            {
                return _TraceItem;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                CoveUtil.OmniStore.Accessors.SingleItem<CloudDriveComm.Info.TraceInfo>.ChangedEventHandler handler = TraceItem_Changed;

                if (_TraceItem != null)
                {
                    _TraceItem.Changed -= handler;
                }

                _TraceItem = value;

                if (_TraceItem != null)
                {
                    _TraceItem.Changed += handler;
                }
            }
        }
        private CoveUtil.OmniStore.Accessors.SingleItem<CloudDriveComm.Info.TraceInfo> _TraceItem;
    }
}
