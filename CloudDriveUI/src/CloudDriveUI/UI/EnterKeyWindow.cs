/*
 * Shows a modal dialog backed by an EnterKeyLogic resource stored under "EnterKeyLogic". The
 * Unlock button closes it with a true result without validating the entered key here.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using CloudDriveUI.DataInfo.Logic;
using CloudDriveUI.UI.Parts;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI {
	[DesignerGenerated]
	sealed partial class EnterKeyWindow : System.Windows.Window {
		internal CloudDriveUI.DataInfo.Logic.EnterKeyLogic Logic {
			get {
				CloudDriveUI.DataInfo.Logic.EnterKeyLogic logic = (CloudDriveUI.DataInfo.Logic.EnterKeyLogic)this.FindResource("EnterKeyLogic");
				return logic;
			}
			set {
				// Copies the given state into the window's resource instance, which keeps its
				// identity.
				Logic.CopyFrom(value);
			}
		}
		public EnterKeyWindow() {
			InitializeComponent();
			Binding.WindowResourceRegistrar.Register(this, "EnterKeyLogic", null);
			Binding.WindowStateManager.Register(this, null, null, false);
			Binding.WindowTracker.Register(this);
		}
		private void ButtonUnlock_Click(object sender, System.Windows.RoutedEventArgs e) {
			// Setting DialogResult works only when the window was opened with ShowDialog.
			this.DialogResult = true;
			this.Close();
		}
	}
}
