using System.Windows;
using CloudDriveUI.DataInfo.Logic;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI {
	/// <summary>
	/// The two-page dialog that makes an encryption key or passphrase for a new drive and has it
	/// backed up. CreateKeyLogic moves between the pages and closes the dialog.
	/// </summary>
	[DesignerGenerated]
	internal sealed partial class CreateKeyWindow : Window {
		/// <summary>
		/// The setter copies into the shared resource rather than swapping the instance the
		/// bindings use.
		/// </summary>
		internal CreateKeyLogic Logic {
			get {
				return (CreateKeyLogic)this.FindResource("CreateKeyLogic");
			}
			set {
				Logic.CopyFrom(value);
			}
		}
		public CreateKeyWindow(CreateKeyLogic InitialLogicState = null) {
			InitializeComponent();
			Binding.WindowStateManager.Register(this, null, null, false);
			Binding.WindowResourceRegistrar.Register(this, "CreateKeyLogic", InitialLogicState);
			Binding.WindowTracker.Register(this);
		}
	}
}
