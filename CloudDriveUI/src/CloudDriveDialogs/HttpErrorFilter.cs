using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace CloudDriveDialogs
{
    /// <summary>
    /// Edits the list of HTTP status codes on which uploading stops, as numbers separated by
    /// commas.
    /// </summary>
    static class HttpErrorFilter
    {
        /// <summary>
        /// Returns true and replaces httpErrors when the edit is confirmed with valid codes;
        /// cancelling, or an entry that is no HTTP status code, leaves it as it was.
        /// </summary>
        public static bool EditHttpErrors(ref IEnumerable<int> httpErrors)
        {
            string text;
            using (var form = new Form())
            {
                form.Text = "TeldeTo CloudDrive";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.ClientSize = new System.Drawing.Size(360, 110);

                var label = new Label { Text = "Stop uploading on these HTTP status codes (separated by commas):", Left = 12, Top = 12, Width = 336, Height = 30 };
                var textBox = new TextBox { Left = 12, Top = 44, Width = 336, Text = httpErrors == null ? "" : string.Join(", ", httpErrors) };
                var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 192, Top = 76, Width = 75 };
                var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 273, Top = 76, Width = 75 };
                form.Controls.AddRange(new Control[] { label, textBox, okButton, cancelButton });
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;

                if (form.ShowDialog(new WindowHandleOwner(Process.GetCurrentProcess().MainWindowHandle)) != DialogResult.OK)
                    return false;
                text = textBox.Text;
            }

            var codes = new List<int>();
            foreach (string part in text.Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int code;
                if (!int.TryParse(part, out code) || code < 100 || code > 599)
                {
                    MessageDialogs.ShowMessage(string.Format("\"{0}\" is not an HTTP status code.", part));
                    return false;
                }
                codes.Add(code);
            }

            httpErrors = codes.Distinct().OrderBy(code => code).ToArray();
            return true;
        }
    }
}
