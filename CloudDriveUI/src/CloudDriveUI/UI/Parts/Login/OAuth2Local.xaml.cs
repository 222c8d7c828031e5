/*
 * Runs an OAuth2 authorization-code sign-in from a WPF control by starting a local HttpListener,
 * opening the provider's authorization page in the browser with a localhost redirect, and reading
 * the code from the redirected request. ConnectAsync drives the flow: StartListener picks a port,
 * GetCode awaits one callback and checks the state value, and any failure to open the browser or
 * receive a valid callback falls back to GetCodeManually. In the manual path the user pastes a
 * code or redirect URL and presses the host window's action button, which OnPerformAction turns
 * into completion of _ActionClicked and an abort of the pending listener.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Login
{
    public sealed partial class OAuth2Local : UserControl
    {
        /// <summary>
        /// Chooses how StartListener picks a port: a short fixed list of common HTTP alternates, or
        /// random ports within a time limit.
        /// </summary>
        public enum AllowedPorts
        {
            StandardHttpPorts = 0,
            RandomServicePorts
        }

        /// <summary>
        /// Full authorization URL, kept so the copy-link and open-site handlers can reuse it after
        /// ConnectAsync builds it.
        /// </summary>
        Uri _FullUri;
        Guid _State;
        AllowedPorts _Ports;
        CloudDriveUI.UI.Login.IActionControl _ActionControl;
        /// <summary>
        /// Set only while ConnectAsync waits for the browser callback, so OnPerformAction can abort
        /// that wait.
        /// </summary>
        HttpListener _Listener;
        /// <summary>
        /// A TaskCompletionSource completes only once, so GetCodeManually replaces it after each
        /// awaited click.
        /// </summary>
        TaskCompletionSource<bool> _ActionClicked;
        Regex _CodeRegEx;

        public OAuth2Local()
        {
            this.Loaded += OAuth2Local_Loaded;

            _Listener = null;
            _ActionClicked = new TaskCompletionSource<bool>();
            _CodeRegEx = new Regex(@"(https?://)?localhost:\d+/.+?[?&]code=(?<code>.+?)($|&)",
                RegexOptions.IgnoreCase);

            InitializeComponent();
        }

        void OAuth2Local_Loaded(object sender, RoutedEventArgs e)
        {
            // Ties the action button of the hosting window to this control; the window is expected
            // to implement IActionControl.
            _ActionControl = Window.GetWindow(this) as CloudDriveUI.UI.Login.IActionControl;

            _ActionControl.PerformAction += OnPerformAction;
        }

        public async Task<ConnectResponse> ConnectAsync(Uri OAuth2UriNoRedirectNoState, AllowedPorts Ports = AllowedPorts.StandardHttpPorts)
        {
            // A new state value per attempt; GetCode rejects any callback whose "state" parameter
            // differs.
            _State = Guid.NewGuid();
            _Ports = Ports;

            {
                this.PanelAutoConnect.Visibility = Visibility.Visible;

                int ListenPort = 0;
                // Failures in choosing a port escape before the try block, so they reach the
                // caller directly.
                HttpListener Listener = this.StartListener(out ListenPort);

                try
                {
                    _Listener = Listener;

                    string redirect = string.Format("http://localhost:{0}/authorize/", ListenPort);
                    // State and redirect are appended with "&", so the given URI must already
                    // carry a query string; the redirect must match the listener prefix exactly.
                    _FullUri = new Uri(string.Format("{0}&state={1}&redirect_uri={2}",
                        OAuth2UriNoRedirectNoState,
                        HttpUtility.UrlEncode(_State.ToString()),
                        HttpUtility.UrlEncode(redirect)));

                    bool BrowserOpenFailed = false;
                    try
                    {
                        Main.OpenWebsite(_FullUri);
                    }
                    catch (Exception)
                    {
                        BrowserOpenFailed = true;
                    }

                    if (BrowserOpenFailed)
                    {
                        // The redirect is still returned because the later token exchange has to
                        // repeat the same redirect_uri.
                        return new ConnectResponse()
                        {
                            Code = await this.GetCodeManually(),
                            RedirectUri = redirect,
                        };
                    }

                    string CodeStr = "";
                    bool ErrorOccurred = false;
                    try
                    {
                        // Throws on a state mismatch, or when OnPerformAction aborts the listener
                        // after the user switches to manual entry.
                        CodeStr = await this.GetCode(Listener);
                    }
                    catch (Exception)
                    {
                        ErrorOccurred = true;
                    }

                    if (ErrorOccurred)
                    {
                        CodeStr = await this.GetCodeManually();
                    }

                    _Listener = null;

                    return new ConnectResponse()
                    {
                        Code = CodeStr,
                        RedirectUri = redirect,
                    };
                }
                finally
                {
                    // Disposing in finally releases the port on every path, including the manual
                    // fallbacks and exceptions.
                    if (Listener != null)
                    {
                        (Listener as IDisposable).Dispose();
                    }
                }
            }

        }

        /// <summary>
        /// Serves exactly one request: validates state, reads "code", and answers with a page from
        /// the resources.
        /// </summary>
        private async Task<string> GetCode(HttpListener Listener)
        {
            {
                HttpListenerContext Context = await Listener.GetContextAsync();
                HttpListenerRequest Request = Context.Request;

                if (Request.QueryString["state"] != _State.ToString())
                {
                    throw new InvalidOperationException("Incorrect state.");
                }

                string Code = Request.QueryString["code"];

                using (HttpListenerResponse Response = Context.Response)
                {
                    byte[] buf = System.Text.Encoding.UTF8.GetBytes(CloudDriveUI.Properties.Resources2.OAuthLocal);
                    Response.ContentLength64 = buf.Length;
                    await Response.OutputStream.WriteAsync(buf, 0, buf.Length);

                    Response.OutputStream.Close();
                    Response.Close();

                    // Keeps the listener alive a moment after the page is sent, since ConnectAsync
                    // disposes it right after this returns.
                    await Task.Delay(1000);
                }

                return Code;
            }

        }

        /// <summary>
        /// Returns a started listener and reports its port through ListenPort; the prefix uses the
        /// same path as the redirect built in ConnectAsync.
        /// </summary>
        HttpListener StartListener(out int ListenPort)
        {
            switch (_Ports)
            {
                case AllowedPorts.StandardHttpPorts:
                    // Ports are tried in this order and the first that starts wins; if all three
                    // fail, the last HttpListenerException is rethrown.
                    int[] StandardHttpPorts = new int[] { 8080, 8081, 8090 };

                    Exception GeneratedException = null;

                    foreach (int StandardHttpPort in StandardHttpPorts)
                    {
                        HttpListener Listener = new HttpListener();

                        ListenPort = StandardHttpPort;
                        Listener.Prefixes.Add(string.Format("http://localhost:{0}/authorize/", StandardHttpPort));
                        try
                        {
                            Listener.Start();
                            return Listener;
                        }
                        catch (HttpListenerException ex)
                        {
                            Listener = new HttpListener() { };

                            GeneratedException = ex;
                        }
                    }

                    throw GeneratedException;

                case AllowedPorts.RandomServicePorts:
                    // Random ports between 1024 and 49152 are tried until one starts or ten
                    // seconds have passed, after which the last error is rethrown.
                    Stopwatch SpendTime = Stopwatch.StartNew();

                    Exception LastException = null;

                    CoveUtil.SecureRandom Random = new CoveUtil.SecureRandom();

                    while (SpendTime.Elapsed < TimeSpan.FromSeconds(10))
                    {
                        HttpListener Listener = new HttpListener();

                        int NextPort = Random.Next(1024, 49152);

                        ListenPort = NextPort;
                        Listener.Prefixes.Add(string.Format("http://localhost:{0}/authorize/", NextPort));
                        try
                        {
                            Listener.Start();
                            return Listener;
                        }
                        catch (HttpListenerException ex)
                        {
                            Listener = new HttpListener() { };

                            LastException = ex;
                        }
                    }

                    throw LastException;

                default:
                    throw new NotSupportedException("Unknown allowed ports.");
            }
        }

        /// <summary>
        /// Shows the manual panel and loops until the text box holds something; text already
        /// present is taken at once without waiting for a click.
        /// </summary>
        private async Task<string> GetCodeManually()
        {
            this.PanelAutoConnect.Visibility = Visibility.Collapsed;
            this.PanelManualConnect.Visibility = Visibility.Visible;
            _ActionControl.EnableAction("_Connect");

            string Code;

            while (true)
            {
                if (string.IsNullOrWhiteSpace(this.TextBoxSecretCode.Text))
                {
                    // An empty box means waiting for the action button; afterwards the source is
                    // renewed and the button enabled again so the next click can be awaited.
                    await _ActionClicked.Task;

                    _ActionClicked = new TaskCompletionSource<bool>();
                    _ActionControl.EnableAction("_Connect");
                }
                else
                {
                    string url = this.TextBoxSecretCode.Text;

                    Match Match = _CodeRegEx.Match(url);
                    if (Match.Success)
                    {
                        Code = HttpUtility.UrlDecode(Match.Groups["code"].Value);
                        break;
                    }
                    else
                    {
                        // Text that does not look like a localhost redirect URL is taken as the
                        // raw code, undecoded.
                        Code = url;
                        break;
                    }
                }
            }

            return Code;
        }

        /// <summary>
        /// Only switches panels; the listener keeps waiting until the action button aborts it
        /// through OnPerformAction.
        /// </summary>
        void ButtonConnectManually_Click(object sender, RoutedEventArgs e)
        {
            this.PanelAutoConnect.Visibility = Visibility.Collapsed;
            this.PanelManualConnect.Visibility = Visibility.Visible;
            _ActionControl.EnableAction("_Connect");
        }

        void ButtonCopyLink_Click(object sender, RoutedEventArgs e)
        {
            CloudDriveUI.My.MyServices2.Computer.Clipboard.SetText(_FullUri.ToString());
        }

        void LinkOpenSite_Click(object sender, RoutedEventArgs e)
        {
            Main.OpenWebsite(_FullUri);
        }

        /// <summary>
        /// Releases a waiting GetCodeManually and disables the button until it is re-enabled;
        /// aborting the listener makes a pending GetCode throw so ConnectAsync moves to manual
        /// entry.
        /// </summary>
        void OnPerformAction()
        {
            _ActionClicked.TrySetResult(true);
            _ActionControl.DisableAction();

            try
            {
                if (_Listener != null)
                {
                    _Listener.Abort();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Result of ConnectAsync: the authorization code and the exact redirect URI used in the
        /// request.
        /// </summary>
        public sealed class ConnectResponse
        {
            public string Code;
            public string RedirectUri;

            public void GetAwaiter()
            {
            }
        }
    }
}
