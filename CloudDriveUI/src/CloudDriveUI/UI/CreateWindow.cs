/*
 * Runs a modal dialog whose form state lives in a CreateLogic resource registered under the
 * "CreateLogic" key. The Create button validates that state and either shows the failure reason or
 * closes the dialog with a true result.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using CloudDriveUI.DataInfo.Logic;
using CloudDriveUI.UI.Parts;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI {
	[DesignerGenerated]
	sealed partial class CreateWindow : System.Windows.Window {
		internal CloudDriveUI.DataInfo.Logic.CreateLogic Logic {
			get {
				// FindResource throws if no resource has this key, so the registration in the
				// constructor must come first.
				CloudDriveUI.DataInfo.Logic.CreateLogic logic = (CloudDriveUI.DataInfo.Logic.CreateLogic)this.FindResource("CreateLogic");
				return logic;
			}
			set {
				// The setter copies the values into the existing resource object instead of
				// replacing it.
				Logic.CopyFrom(value);
			}
		}
		public CreateWindow(CloudDriveUI.DataInfo.Logic.CreateLogic InitialLogicState = null) {
			InitializeComponent();
			Binding.WindowStateManager.Register(this, null, null, false);
			Binding.WindowResourceRegistrar.Register(this, "CreateLogic", InitialLogicState);
			Binding.WindowTracker.Register(this);
		}
		private void ButtonCreate_Click(object sender, System.Windows.RoutedEventArgs e) {
			// Taking focus from an editing control lets bindings that update on lost focus write
			// back before validation.
			ButtonCreate.Focus();
			Logic.Validate();
			// On failure the dialog stays open, so the user can correct the input.
			if (!Logic.IsValid) {
				CloudDriveDialogs.MessageDialogs.ShowMessage(Logic.InvalidReason, null);
				return;
			}
			this.DialogResult = true;
			this.Close();
		}
	}
}
