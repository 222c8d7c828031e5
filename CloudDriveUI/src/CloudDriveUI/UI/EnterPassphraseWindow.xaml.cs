using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using CloudDriveUI.DataInfo.Logic;
using CloudDriveUI.UI.Parts;

namespace CloudDriveUI.UI {
	public partial class EnterPassphraseWindow : System.Windows.Window {
	}
}
