/*
 * Presents a modal dialog whose state is an EnterPassphraseLogic resource under the
 * "EnterPassphraseLogic" key. The Unlock button accepts unconditionally, closing the dialog with a
 * true result, so the caller must read the passphrase from the resource.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using CloudDriveUI.DataInfo.Logic;
using CloudDriveUI.UI.Parts;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI {
	[DesignerGenerated]
	sealed partial class EnterPassphraseWindow : System.Windows.Window {
		internal CloudDriveUI.DataInfo.Logic.EnterPassphraseLogic Logic {
			get {
				CloudDriveUI.DataInfo.Logic.EnterPassphraseLogic logic = (CloudDriveUI.DataInfo.Logic.EnterPassphraseLogic)this.FindResource("EnterPassphraseLogic");
				return logic;
			}
			set {
				// Writes the values into the existing resource rather than swapping the object
				// found by the key.
				Logic.CopyFrom(value);
			}
		}
		public EnterPassphraseWindow() {
			InitializeComponent();
			Binding.WindowResourceRegistrar.Register(this, "EnterPassphraseLogic", null);
			Binding.WindowStateManager.Register(this, null, null, false);
			Binding.WindowTracker.Register(this);
		}
		private void ButtonUnlock_Click(object sender, System.Windows.RoutedEventArgs e) {
			// A true DialogResult is what ShowDialog returns to the caller after the window
			// closes.
			this.DialogResult = true;
			this.Close();
		}
	}
}
