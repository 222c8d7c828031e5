using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using CloudDriveUI.DataInfo.Logic;
using CloudDriveUI.UI.Parts;

namespace CloudDriveUI.UI {
	partial class CreateWindow : System.Windows.Window {
	}
}
