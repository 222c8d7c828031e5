// Stand-in for the maker's Cove.GUI library: asks for a user name and password and keeps them, if
// the user wishes, under a target name for later connections. The kept credentials are encrypted
// for the current user (DPAPI) and held in the current user's registry.
using System;
using System.Drawing;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Cove.GUI
{
    public class AuthenticationDialog : Form
    {
        private const string StoreKey = @"Software\Cove.GUI\Credentials";

        private readonly Label _Description = new Label { AutoSize = true, MaximumSize = new Size(360, 0), Margin = new Padding(3, 3, 3, 12) };
        private readonly TextBox _UserName = new TextBox { Width = 360 };
        private readonly TextBox _Password = new TextBox { Width = 360, UseSystemPasswordChar = true };
        private readonly CheckBox _Persist = new CheckBox { Text = "&Remember my credentials", AutoSize = true, Margin = new Padding(3, 8, 3, 3) };
        private bool _WillPersist;

        public AuthenticationDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill, Margin = new Padding(0, 12, 0, 0) };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(12), WrapContents = false };
            layout.Controls.AddRange(new Control[] { _Description, new Label { Text = "&User name:", AutoSize = true }, _UserName, new Label { Text = "&Password:", AutoSize = true }, _Password, _Persist, buttons });
            Controls.Add(layout);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The name that the credentials are kept under.
        /// </summary>
        public string Target { get; set; }

        public string TitleText
        {
            get { return Text; }
            set { Text = value; }
        }

        public string DescriptionText
        {
            get { return _Description.Text; }
            set { _Description.Text = value; }
        }

        /// <summary>
        /// Shows the "remember" box.
        /// </summary>
        public bool PersistVisible
        {
            get { return _Persist.Visible; }
            set { _Persist.Visible = value; }
        }

        /// <summary>
        /// Whether the "remember" box is ticked.
        /// </summary>
        public bool PersistChecked
        {
            get { return _Persist.Checked; }
            set { _Persist.Checked = value; }
        }

        /// <summary>
        /// Kept as given; this dialog asks for one kind of credentials only.
        /// </summary>
        public bool GenericVisible { get; set; }

        /// <summary>
        /// What the user entered; a "DOMAIN\user" name gives the domain. Null before OK.
        /// </summary>
        public NetworkCredential Credentials { get; private set; }

        /// <summary>
        /// Set to true once the credentials are accepted: if the "remember" box is ticked, they are
        /// kept under Target.
        /// </summary>
        public bool WillPersist
        {
            get { return _WillPersist; }
            set
            {
                _WillPersist = value;
                if (value && PersistChecked && Credentials != null)
                    Store(Target, Credentials);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                string name = _UserName.Text.Trim();
                int slash = name.IndexOf('\\');
                Credentials = slash < 0 ? new NetworkCredential(name, _Password.Text) : new NetworkCredential(name.Substring(slash + 1), _Password.Text, name.Substring(0, slash));
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// The credentials kept under the target, or null.
        /// </summary>
        public static NetworkCredential GetStoredCredentials(string target)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(StoreKey))
            {
                var data = key?.GetValue(target) as byte[];
                if (data == null)
                    return null;
                var parts = Encoding.UTF8.GetString(ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser)).Split('\n');
                return new NetworkCredential(parts[1], parts[2], parts[0]);
            }
        }

        private static void Store(string target, NetworkCredential credentials)
        {
            var plain = Encoding.UTF8.GetBytes(credentials.Domain + "\n" + credentials.UserName + "\n" + credentials.Password);
            using (var key = Registry.CurrentUser.CreateSubKey(StoreKey))
                key.SetValue(target, ProtectedData.Protect(plain, null, DataProtectionScope.CurrentUser), RegistryValueKind.Binary);
        }
    }
}
