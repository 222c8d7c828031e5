/*
 * Runs web-based licence activation. On Load the panel finds its enclosing LicenseDialog. Reset
 * then shows or hides the error row from LastError and, when a dialog was found, fills the link
 * with the update URI and builds a request shown as base64 text. The user pastes the web page's
 * reply, and ActivateWithResponse decodes it and applies it against the stored request document.
 * The owner learns the outcome through the try-again and licence-activated handler lists.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using App.Licensing;
using App.Licensing2;
using Licensing;
using Microsoft.VisualBasic.CompilerServices;


namespace App.Controls
{
    sealed partial class WebActivationPanel : UserControl
    {
        /// <summary>
        /// Characters per line of the request text before InsertLineBreaks adds a CRLF.
        /// </summary>
        private static readonly int LineLength;

        /// <summary>
        /// Nearest LicenseDialog ancestor, set once on Load. UpdateRequest, WebLink_LinkClicked and
        /// ActivateWithResponse read its activationService without a null check, so they rely on
        /// Load having found one.
        /// </summary>
        private LicenseDialog activationDialog;
        private Exception lastError;
        private TryAgainHandler tryAgainRequested;
        private LicenseActivatedHandler licenseActivated;
        /// <summary>
        /// The request last shown to the user. ActivateWithResponse applies the pasted response
        /// against this same document, and each Reset replaces it.
        /// </summary>
        private LicenseDocument licenseDocument;

        static WebActivationPanel()
        {
            LineLength = 70;
        }

        public WebActivationPanel()
        {
            Load += WebActivationPanel_Load;

            // This call is required by the designer.
            InitializeComponent();
        }

        public Exception LastError
        {
            get
            {
                return lastError;
            }

            // Setting re-runs Reset so the error widgets and the request text refresh at once.
            // Null hides the whole error row.
            set
            {
                lastError = value;
                Reset();
            }
        }

        /// <summary>
        /// Adds without a lock. If another thread changed the field between the read and
        /// CompareExchange, the swap fails and the loop retries with the newer list.
        /// </summary>
        public void AddTryAgainRequested(TryAgainHandler handler)
        {
            TryAgainHandler current = tryAgainRequested;
            TryAgainHandler previous;
            do
            {
                previous = current;
                var combined = (TryAgainHandler)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref tryAgainRequested, combined, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Same retry loop as adding. Removing a handler that isn't in the list leaves it
        /// unchanged.
        /// </summary>
        public void RemoveTryAgainRequested(TryAgainHandler handler)
        {
            TryAgainHandler current = tryAgainRequested;
            TryAgainHandler previous;
            do
            {
                previous = current;
                var remaining = (TryAgainHandler)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref tryAgainRequested, remaining, previous);
            }
            while (current != previous);
        }

        public void AddLicenseActivated(LicenseActivatedHandler handler)
        {
            LicenseActivatedHandler current = licenseActivated;
            LicenseActivatedHandler previous;
            do
            {
                previous = current;
                var combined = (LicenseActivatedHandler)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref licenseActivated, combined, previous);
            }
            while (current != previous);
        }

        public void RemoveLicenseActivated(LicenseActivatedHandler handler)
        {
            LicenseActivatedHandler current = licenseActivated;
            LicenseActivatedHandler previous;
            do
            {
                previous = current;
                var remaining = (LicenseActivatedHandler)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref licenseActivated, remaining, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Walks up the parent chain and stops at the first LicenseDialog or at the top; Reset
        /// needs it to build the request.
        /// </summary>
        private void WebActivationPanel_Load(object sender, EventArgs e)
        {
            Control c = Parent;
            while (activationDialog is null && c is object)
            {
                activationDialog = c as LicenseDialog;
                c = c.Parent;
            }

            Reset();
        }

        /// <summary>
        /// In the error state the detail label stays hidden with the error message already set, so
        /// ShowDetailsLink_LinkClicked only has to reveal it.
        /// </summary>
        private void Reset()
        {
            if (LastError is object)
            {
                GetTroubleLabel().Show();
                GetShowDetailsLink().Show();
                GetErrorDetailsLabel().Hide();
                GetErrorDetailsLabel().Text = LastError.Message;
                GetTryAgainButton().Show();
                GetSeparator().Show();
            }
            else
            {
                GetTroubleLabel().Hide();
                GetShowDetailsLink().Hide();
                GetErrorDetailsLabel().Hide();
                GetTryAgainButton().Hide();
                GetSeparator().Hide();
            }

            if (activationDialog is object)
            {
                GetWebLink().Text = activationDialog.activationService.GetUpdateUri().ToString();
                UpdateRequest();
            }
        }

        /// <summary>
        /// One-way reveal: the link hides itself, and only a later Reset shows it again.
        /// </summary>
        private void ShowDetailsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            GetErrorDetailsLabel().Show();
            GetShowDetailsLink().Hide();
        }

        /// <summary>
        /// Copying the field first means a concurrent removal can't null it between the check and
        /// the call.
        /// </summary>
        private void TryAgainButton_Click(object sender, EventArgs e)
        {
            TryAgainHandler handler = tryAgainRequested;
            if (handler is object)
                handler(this, new EventArgs());
        }

        private void WebLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ActivationBridge.GetOpenUriHandler().Invoke(activationDialog.activationService.GetUpdateUri());
        }

        /// <summary>
        /// Validate is enabled for any non-empty text, including text of only spaces; the contents
        /// are checked later in ActivateWithResponse.
        /// </summary>
        private void ResponseTextBox_TextChanged(object sender, EventArgs e)
        {
            if (Operators.CompareString(GetResponseTextBox().Text, "", false) != 0)
            {
                GetActivateButton().Enabled = true;
            }
            else
            {
                GetActivateButton().Enabled = false;
            }
        }

        private void ActivateButton_Click(object sender, EventArgs e)
        {
            ActivateWithResponse(GetResponseTextBox().Text);
        }

        private void UpdateRequest()
        {
            licenseDocument = RequestBuilder.BuildRequest(activationDialog.activationService, activationDialog.GetCurrentAction(), false, false);
            var serializer = new SecureSerializer<LicenseDocument>(new RsaKeyPairXml());
            Stream rawStream = serializer.Encode(licenseDocument);
            // The checked cast throws OverflowException if the encoded stream exceeds int.MaxValue
            // bytes.
            var rawBytes = new byte[checked((int)rawStream.Length)];
            rawStream.Read(rawBytes, 0, rawBytes.Length);
            GetRequestTextBox().Text = InsertLineBreaks(Convert.ToBase64String(rawBytes));
        }

        /// <summary>
        /// Each pass steps LineLength plus 2 to skip the CRLF just inserted. For a 150-char string:
        /// insert at 70 (length 152), then at 142 (length 154), then 214 ends the loop, giving
        /// lines of 70, 70 and 10.
        /// </summary>
        private string InsertLineBreaks(string text)
        {
            int i = LineLength;
            while (i < text.Length)
            {
                text = text.Insert(i, "\r\n");
                i = checked(i + (LineLength + 2));
            }

            return text;
        }

        /// <summary>
        /// Removing whitespace undoes InsertLineBreaks and any stray spaces from pasting, so
        /// FromBase64String sees one continuous string.
        /// </summary>
        private void ActivateWithResponse(string response)
        {
            try
            {
                // We assume that the user has copied the whole text.
                response = RemoveWhiteSpace(response);

                var serializer = new SecureSerializer<ResponseRecord>(new RsaPublicKey());
                var rawStream = new MemoryStream(Convert.FromBase64String(response));
                ResponseRecord record = serializer.Decode(rawStream);
                // ServerError asks for a later retry. ValidationSuccessWithRefreshedTicket and
                // Success activate the licence. Any other status is reported as licence not found.
                if (record.Status == ResponseRecord.ResponseStatus.ServerError)
                {
                    ShowError("Licensing server error. Try again later.");
                }
                else if (record.Status == ResponseRecord.ResponseStatus.ValidationSuccessWithRefreshedTicket || record.Status == ResponseRecord.ResponseStatus.Success)
                {
                    // Decode has already read the stream, so it is rewound for ApplyResponse to
                    // read the whole response again.
                    rawStream.Seek(0L, SeekOrigin.Begin);
                    ResponseReader.ApplyResponse(activationDialog.activationService, licenseDocument, rawStream, false);
                    LicenseActivatedHandler handler = licenseActivated;
                    if (handler is object)
                        handler(this, new EventArgs());
                }
                else
                {
                    ShowError("License not found. If you believe that this is a mistake, please contact support.");
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as bad base64, a failed decode or a failed apply, ends here
                // and shows the default copy-the-full-text message.
                ProjectData.SetProjectError(ex);
                ShowError();
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Scanning from the end means each Remove shifts only characters already visited. For
        /// example, "ab c\r\n" becomes "abc".
        /// </summary>
        private string RemoveWhiteSpace(string text)
        {
            char[] whiteChars = new char[] { '\r', '\n', '\t', ' ' };
            for (int i = checked(text.Length - 1); i >= 0; i += -1)
            {
                if (Array.IndexOf(whiteChars, text[i]) >= 0)
                {
                    text = text.Remove(i, 1);
                }
            }

            return text;
        }

        /// <summary>
        /// Any balloon on the response box is hidden first. The new one is anchored to the request
        /// box, offset 75 pixels above its top-left corner.
        /// </summary>
        public void ShowError(string messageText = "Unable to validate license response. Please make sure that you copied the full text.")
        {
            GetToolTip().Hide(GetResponseTextBox());
            GetToolTip().Show(messageText, GetRequestTextBox(), 0, -75);
        }

        /// <summary>
        /// Selecting everything on click lets the user copy the whole request in one step.
        /// </summary>
        private void RequestTextBox_Click(object sender, EventArgs e)
        {
            GetRequestTextBox().SelectAll();
        }
    }
}
