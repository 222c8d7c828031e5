/*
 * Gets an OAuth2 authorization code for a login page, either by polling a relay service or from
 * text the user types in. ConnectAsync adds a fresh random state to the given URI, opens it in the
 * browser and polls the relay with that state. If polling throws or runs out of attempts, it
 * switches to the manual panel. The host window, cast to IActionControl on Loaded, raises
 * PerformAction, which completes _ActionClicked so either loop can notice a click. The manual path
 * calls _ActionControl directly, so Loaded must have run before ConnectAsync reaches it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Net;
using System.Web;
using static CloudDriveUI.UI.Login;

namespace CloudDriveUI.UI.Parts.Login
{
    /// <summary>
    /// Interaction logic for OAuth2.xaml
    /// </summary>
    public sealed partial class OAuth2 : UserControl
    {
        private Uri _FullUri;
        private Guid _State;
        private IActionControl _ActionControl;
        /// <summary>
        /// Completed by OnPerformAction and replaced with a fresh source after each click a loop
        /// observes, so the next click can be awaited again.
        /// </summary>
        private TaskCompletionSource<bool> _ActionClicked;

        public OAuth2()
        {
            this.Loaded += OAuth2_Loaded;

            _ActionClicked = new TaskCompletionSource<bool>();

            InitializeComponent();
        }

        void OAuth2_Loaded(object sender, RoutedEventArgs e)
        {
            _ActionControl = Window.GetWindow(this) as IActionControl;
            _ActionControl.PerformAction += OnPerformAction;
        }

        public async Task<string> ConnectAsync(Uri OAuth2UriNoState)
        {
            _State = Guid.NewGuid();
            // The state is joined with "&", so the given URI must already carry a query string. It
            // is kept in _State so GetCode asks the relay for the matching code.
            _FullUri = new Uri(OAuth2UriNoState.ToString() + "&state=" + HttpUtility.UrlEncode(_State.ToString()));

            PanelAutoConnect.Visibility = Visibility.Visible;

            try
            {
                Main.OpenWebsite(_FullUri);

                return await GetCode();
            }
            catch (Exception ex)
            {
                /* The GetCode process will stop after a while so it will timeout if you close the browser.
                 * Allow the user to manually copy the code. */
                ProgressSeekCodeManual.Visibility = Visibility.Collapsed;
            }
            // Reached when opening the browser or polling throws, including the TimeoutException
            // raised after the last poll.
            return await GetCodeManually();
        }

        private static readonly string GetCodeHost = "https://oauth-relay.example";
        private static readonly string GetCodeUri = GetCodeHost + "/Redirect/GetCode";

        private class GetCodeResult
        {
            public string code { get; set; }
            public Guid state { get; set; }
        }

        private async Task<string> GetCode()
        {
            var uri = new Uri(GetCodeUri + "?state=" + HttpUtility.UrlEncode(_State.ToString()));

            // Sixty attempts with a 2000 ms delay before each give roughly two minutes before the
            // TimeoutException below.
            for (int N = 1; N <= 60; N++)
            {
                await Task.Delay(2000);

                // A click while polling means the user may have typed the code. If the box is
                // blank, the button is enabled again and polling goes on.
                if (_ActionClicked.Task.IsCompleted)
                {
                    /* The user may have entered the code manually in the meantime. */
                    _ActionClicked = new TaskCompletionSource<bool>();
                    if (!string.IsNullOrWhiteSpace(TextBoxSecretCode.Text))
                    {
                        return TextBoxSecretCode.Text;
                    }

                    _ActionControl.EnableAction("_Connect");
                }

                using (var wc = new WebClient())
                {
                    try
                    {
                        var resultString = await wc.DownloadStringTaskAsync(uri);

                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<GetCodeResult>(resultString);

                        return await Task.FromResult(result.code);
                    }
                    catch (WebException ex)
                    {
                        var msg = ex.Response as HttpWebResponse;
                        if (msg != null)
                        {
                            // A 404 means the relay has no code for this state yet, so the next
                            // attempt runs. Any other error, or one without a response, is
                            // rethrown, and ConnectAsync then falls back to manual entry.
                            if (msg.StatusCode == HttpStatusCode.NotFound)
                            {
                                // Not done yet.
                                continue;
                            }
                        }
                        throw;
                    }
                }
            }

            throw new TimeoutException();
        }

        private async Task<string> GetCodeManually()
        {
            /* Or the login code can be manually entered. */
            PanelAutoConnect.Visibility = Visibility.Collapsed;
            PanelManualConnect.Visibility = Visibility.Visible;

            _ActionControl.EnableAction("_Connect");

            // Returns the first nonblank text, untrimmed. Each click on an empty box re-enables
            // the button and waits again.
            while (true)
            {
                if (string.IsNullOrWhiteSpace(TextBoxSecretCode.Text))
                {
                    /* Loop while there is no connection code */
                    await _ActionClicked.Task;
                    // Without a fresh source, the completed task would let the next await return
                    // at once, and the loop would spin.
                    _ActionClicked = new TaskCompletionSource<bool>();
                    _ActionControl.EnableAction("_Connect");
                    continue;
                }

                return TextBoxSecretCode.Text;
            }
        }

        /// <summary>
        /// Polling keeps running, so GetCode picks up a code entered here on its next pass.
        /// </summary>
        private void ButtonConnectManually_Click(object sender, RoutedEventArgs e)
        {
            PanelAutoConnect.Visibility = Visibility.Collapsed;
            PanelManualConnect.Visibility = Visibility.Visible;

            _ActionControl.EnableAction("_Connect");
        }

        private void LinkOpenSite_Click(object sender, RoutedEventArgs e)
        {
            Main.OpenWebsite(_FullUri);
        }

        private void ButtonCopyLink_Click(object sender, RoutedEventArgs e)
        {
            CloudDriveUI.My.MyServices2.Computer.Clipboard.SetText(_FullUri.ToString());
        }

        /// <summary>
        /// TrySetResult ignores clicks made before a loop has replaced the source. Disabling the
        /// action blocks further clicks until a loop enables it again.
        /// </summary>
        private void OnPerformAction()
        {
            _ActionClicked.TrySetResult(true);
            _ActionControl.DisableAction();
        }
    }
}
