// Stand-in for the Windows API Code Pack task dialogs (not served): a modal Windows Forms dialog that
// shows the caption, icon, instruction, text, details, footer check box, progress bar and buttons,
// and returns the button pressed. Text may hold <A HREF="...">links</A> when HyperlinksEnabled.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public sealed class TaskDialog
    {
        private const int ContentWidth = 420;
        private static readonly Regex Anchor = new Regex("<A\\s+HREF=\"([^\"]*)\"\\s*>(.*?)</A>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private Form _Form;
        private TaskDialogResult _Result;
        private bool _Closing;

        public IntPtr OwnerWindowHandle { get; set; }
        public TaskDialogStartupLocation StartupLocation { get; set; }
        public string Caption { get; set; }
        public TaskDialogStandardIcon Icon { get; set; }
        public string InstructionText { get; set; }
        public string Text { get; set; }
        public TaskDialogExpandedDetailsLocation ExpansionMode { get; set; }
        public string DetailsExpandedText { get; set; }
        public string FooterCheckBoxText { get; set; }

        /// <summary>
        /// The footer check box; after Show, its state when the dialog closed.
        /// </summary>
        public bool? FooterCheckBoxChecked { get; set; }

        /// <summary>
        /// The close box and Escape end the dialog (with Cancel, or Close if that button is there).
        /// </summary>
        public bool Cancelable { get; set; }
        public TaskDialogStandardButtons StandardButtons { get; set; }
        public Collection<TaskDialogButton> Controls { get; } = new Collection<TaskDialogButton>();
        public TaskDialogProgressBar ProgressBar { get; set; }
        public bool HyperlinksEnabled { get; set; }
        public event EventHandler<TaskDialogHyperlinkClickedEventArgs> HyperlinkClick;

        /// <summary>
        /// Raised once the dialog is on screen.
        /// </summary>
        public event EventHandler Opened;

        /// <summary>
        /// Shows the dialog and waits until it closes.
        /// </summary>
        public TaskDialogResult Show()
        {
            bool canCancel = Cancelable || StandardButtons.HasFlag(TaskDialogStandardButtons.Close);
            var cancelResult = StandardButtons.HasFlag(TaskDialogStandardButtons.Close) ? TaskDialogResult.Close : TaskDialogResult.Cancel;
            _Result = cancelResult;
            _Closing = false;

            using (var form = new Form())
            {
                form.Text = Caption ?? "";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ControlBox = canCancel;
                form.ShowInTaskbar = false;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                form.KeyPreview = true;
                form.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape && canCancel) form.Close(); };
                form.FormClosing += (s, e) => { if (!_Closing && !canCancel) e.Cancel = true; };
                form.Shown += (s, e) => Opened?.Invoke(this, EventArgs.Empty);

                var content = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };
                if (!string.IsNullOrEmpty(InstructionText))
                    content.Controls.Add(TextLabel(InstructionText, new Font(form.Font.FontFamily, form.Font.Size * 1.4f), Color.Navy));
                if (!string.IsNullOrEmpty(Text))
                    content.Controls.Add(HyperlinksEnabled ? LinkText(Text) : TextLabel(Text, form.Font, SystemColors.ControlText));
                if (!string.IsNullOrEmpty(DetailsExpandedText))
                {
                    var details = TextLabel(DetailsExpandedText, form.Font, SystemColors.ControlText);
                    details.Visible = ExpansionMode != TaskDialogExpandedDetailsLocation.Hide;
                    var toggle = new Button { AutoSize = true, Text = details.Visible ? "Hide details" : "Show details" };
                    toggle.Click += (s, e) => { details.Visible = !details.Visible; toggle.Text = details.Visible ? "Hide details" : "Show details"; };
                    content.Controls.Add(toggle);
                    content.Controls.Add(details);
                }
                if (ProgressBar != null)
                    content.Controls.Add(new System.Windows.Forms.ProgressBar { Name = ProgressBar.Name, Width = ContentWidth, Style = ProgressBar.State == TaskDialogProgressBarState.Marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous });

                var top = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, WrapContents = false, AutoSize = true };
                var icon = IconImage();
                if (icon != null)
                    top.Controls.Add(new PictureBox { Image = icon, SizeMode = PictureBoxSizeMode.AutoSize });
                top.Controls.Add(content);

                CheckBox footer = null;
                if (!string.IsNullOrEmpty(FooterCheckBoxText))
                    footer = new CheckBox { Text = FooterCheckBoxText, AutoSize = true, Checked = FooterCheckBoxChecked.GetValueOrDefault(), Margin = new Padding(3, 12, 3, 3) };

                var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, WrapContents = false, AutoSize = true, Anchor = AnchorStyles.Right, Margin = new Padding(3, 12, 3, 3) };
                foreach (var custom in Controls)
                {
                    var button = new Button { Name = custom.Name, Text = custom.Text, AutoSize = true };
                    var handler = custom;
                    button.Click += (s, e) => handler.RaiseClick();
                    buttons.Controls.Add(button);
                    if (custom.Default)
                        form.AcceptButton = button;
                }
                var standard = new[] { TaskDialogStandardButtons.Ok, TaskDialogStandardButtons.Yes, TaskDialogStandardButtons.No, TaskDialogStandardButtons.Close }.Where(b => StandardButtons.HasFlag(b)).ToList();
                if (Controls.Count == 0 && standard.Count == 0)
                    standard.Add(TaskDialogStandardButtons.Ok);
                foreach (var kind in standard)
                {
                    var button = new Button { Name = kind.ToString(), Text = kind == TaskDialogStandardButtons.Ok ? "OK" : kind.ToString(), AutoSize = true };
                    button.Click += (s, e) => Close((TaskDialogResult)kind);
                    buttons.Controls.Add(button);
                }
                if (form.AcceptButton == null)
                    form.AcceptButton = (IButtonControl)buttons.Controls[0];

                var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, Padding = new Padding(12) };
                layout.Controls.Add(top);
                if (footer != null)
                    layout.Controls.Add(footer);
                layout.Controls.Add(buttons);
                form.Controls.Add(layout);
                form.ActiveControl = (Control)form.AcceptButton;

                _Form = form;
                if (OwnerWindowHandle != IntPtr.Zero)
                {
                    form.StartPosition = StartupLocation == TaskDialogStartupLocation.CenterOwner ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
                    form.ShowDialog(new HandleOwner(OwnerWindowHandle));
                }
                else
                {
                    form.StartPosition = FormStartPosition.CenterScreen;
                    form.ShowDialog();
                }
                _Form = null;

                if (footer != null)
                    FooterCheckBoxChecked = footer.Checked;
            }
            return _Result;
        }

        /// <summary>
        /// Closes the open dialog; Show then returns Cancel.
        /// </summary>
        public void Close()
        {
            Close(TaskDialogResult.Cancel);
        }

        /// <summary>
        /// Closes the open dialog (from any thread); Show then returns the given result.
        /// </summary>
        public void Close(TaskDialogResult result)
        {
            var form = _Form;
            if (form == null)
                return;
            if (form.InvokeRequired)
            {
                form.BeginInvoke(new Action(() => Close(result)));
                return;
            }
            _Result = result;
            _Closing = true;
            form.Close();
        }

        private static Label TextLabel(string text, Font font, Color color)
        {
            return new Label { Text = text, Font = font, ForeColor = color, AutoSize = true, MaximumSize = new Size(ContentWidth, 0), UseMnemonic = false, Margin = new Padding(3, 3, 3, 9) };
        }

        /// <summary>
        /// The text with its anchors shown as links; a click raises HyperlinkClick with the HREF.
        /// </summary>
        private LinkLabel LinkText(string text)
        {
            var label = new LinkLabel { AutoSize = true, MaximumSize = new Size(ContentWidth, 0), UseMnemonic = false, Margin = new Padding(3, 3, 3, 9) };
            var shown = new StringBuilder();
            int last = 0;
            foreach (Match match in Anchor.Matches(text))
            {
                shown.Append(text, last, match.Index - last);
                label.Links.Add(shown.Length, match.Groups[2].Length, match.Groups[1].Value);
                shown.Append(match.Groups[2].Value);
                last = match.Index + match.Length;
            }
            shown.Append(text.Substring(last));
            label.Text = shown.ToString();
            label.LinkClicked += (s, e) => HyperlinkClick?.Invoke(this, new TaskDialogHyperlinkClickedEventArgs((string)e.Link.LinkData));
            return label;
        }

        private Image IconImage()
        {
            switch (Icon)
            {
                case TaskDialogStandardIcon.Information: return SystemIcons.Information.ToBitmap();
                case TaskDialogStandardIcon.Warning: return SystemIcons.Warning.ToBitmap();
                case TaskDialogStandardIcon.Error: return SystemIcons.Error.ToBitmap();
                default: return null;
            }
        }

        private sealed class HandleOwner : IWin32Window
        {
            public HandleOwner(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; }
        }
    }
}
