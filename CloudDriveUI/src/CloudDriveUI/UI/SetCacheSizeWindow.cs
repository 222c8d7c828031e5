/*
 * Dialog for setting the cache size. The constructor keeps the starting logic as the
 * "SetCacheSizeLogic" resource, and Logic fetches it by that key. The set button validates it,
 * then either shows the invalid reason or closes with a true dialog result.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using Binding;
using CloudDriveDialogs;
using CloudDriveUI.UI.Parts;

namespace CloudDriveUI.UI
{
	/// <summary>
	/// Interaction logic for SetCacheSizeWindow.xaml
	/// </summary>

	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	internal sealed partial class SetCacheSizeWindow : Window
	{

        public SetCacheSizeWindow(CloudDriveUI.DataInfo.Logic.SetCacheSizeLogic InitialLogicState = null)
        {
            InitializeComponent();

			WindowStateManager.Register(this, null, null, false);
			WindowResourceRegistrar.Register(this, "SetCacheSizeLogic", InitialLogicState);
			WindowTracker.Register(this);
        }

		internal CloudDriveUI.DataInfo.Logic.SetCacheSizeLogic Logic
		{
			get
			{
				return (CloudDriveUI.DataInfo.Logic.SetCacheSizeLogic)FindResource("SetCacheSizeLogic");
			}
			set
			{
				// Copies the incoming values into the existing resource object instead of swapping
				// it.
				Logic.CopyFrom(value);
			}
		}

		private void ButtonSet_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Moves focus off any input control before validation reads the logic.
			ButtonSet.Focus();
			
			Logic.Validate();

			if (!Logic.IsValid)
			{
				MessageDialogs.ShowMessage(Logic.InvalidReason, null);
			}
			else
			{
				DialogResult = true;
				Close();
			}
		}
	}
}
