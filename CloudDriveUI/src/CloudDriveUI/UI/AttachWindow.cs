/*
 * Dialog that confirms an attach. The constructor stores the starting logic as the "AttachLogic"
 * window resource, and Logic reads that resource back. The attach button validates it, then either
 * shows the invalid reason or closes with a true dialog result.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using Binding;
using CloudDriveDialogs;
using CloudDriveComm.Info;
using CloudDriveUI.UI.Parts;

namespace CloudDriveUI.UI
{
	/// <summary>
	/// Interaction logic for AttachWindow.xaml
	/// </summary>

	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	internal sealed partial class AttachWindow : Window
	{

        public AttachWindow(CloudDriveUI.DataInfo.Logic.AttachLogic InitialLogicState = null)
        {
            InitializeComponent();

			WindowStateManager.Register(this, null, null, false);
			WindowResourceRegistrar.Register(this, "AttachLogic", InitialLogicState);
			WindowTracker.Register(this);
        }

		internal CloudDriveUI.DataInfo.Logic.AttachLogic Logic
		{
			get
			{
				return (CloudDriveUI.DataInfo.Logic.AttachLogic)FindResource("AttachLogic");
			}
			set
			{
				// Copies the incoming values into the existing resource instance instead of
				// replacing it.
				Logic.CopyFrom(value);
			}
		}


		

		private void ButtonAttach_Click(System.Object sender, System.Windows.RoutedEventArgs e)
		{
			// Moves focus off any input control before validation reads the logic.
			ButtonAttach.Focus();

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
