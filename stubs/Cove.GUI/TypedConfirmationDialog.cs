// Stand-in for the maker's Cove.GUI library: a dialog that asks the user to type a word to confirm
// a dangerous action. The caller compares Input with the word.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cove.GUI
{
    public class TypedConfirmationDialog : Form
    {
        private readonly Label _Instruction = new Label { AutoSize = true, MaximumSize = new Size(420, 0), Font = new Font(Control.DefaultFont.FontFamily, Control.DefaultFont.Size * 1.4f), ForeColor = Color.Navy };
        private readonly Label _Confirm = new Label { AutoSize = true, MaximumSize = new Size(420, 0), Margin = new Padding(3, 12, 3, 3) };
        private readonly TextBox _Input = new TextBox { Width = 420 };

        public TypedConfirmationDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill, Margin = new Padding(0, 12, 0, 0) };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12), WrapContents = false };
            layout.Controls.AddRange(new Control[] { _Instruction, _Confirm, _Input, buttons });
            Controls.Add(layout);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public string InstructionText
        {
            get { return _Instruction.Text; }
            set { _Instruction.Text = value; }
        }

        /// <summary>
        /// The line that tells which word to type.
        /// </summary>
        public string ConfirmText
        {
            get { return _Confirm.Text; }
            set { _Confirm.Text = value; }
        }

        public string Input
        {
            get { return _Input.Text; }
        }
    }
}
