using System.Windows;

namespace CloudDriveUI.UI
{
    /// <summary>
    /// The program's own window around MainPart. While it exists the UI is not hosted elsewhere.
    /// </summary>
    public sealed partial class MainWindow : Window
    {
        /// <summary>
        /// The main window, or null when MainPart is hosted elsewhere.
        /// </summary>
        public static MainWindow Instance { get; private set; }

        public MainWindow()
        {
            // Set first: MainPart, created by InitializeComponent, looks for the main window.
            Instance = this;
            InitializeComponent();
            // Size, position and state are saved under the window's Name.
            Binding.WindowStateManager.Register(this, restorePosition: true);
        }
    }
}
