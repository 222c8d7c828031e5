using Microsoft.VisualBasic.ApplicationServices;

namespace CloudDriveUI
{
    /// <summary>
    /// The WPF application. Started on its own it opens the main window; a host without a WPF
    /// application of its own loads it from Application.xaml (see MainPart).
    /// </summary>
    public partial class Application : System.Windows.Application
    {
        /// <summary>
        /// Title, version and the other assembly details of this program.
        /// </summary>
        internal AssemblyInfo Info
        {
            get { return new AssemblyInfo(typeof(Application).Assembly); }
        }
    }
}
