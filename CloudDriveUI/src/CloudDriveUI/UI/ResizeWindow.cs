/*
 * Dialog that confirms a resize. The constructor stores the starting logic as the "ResizeLogic"
 * window resource, which Logic looks up on every access. The resize button validates it, then
 * either shows the invalid reason and stays open or closes with a true dialog result.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using Binding;
using CloudDriveDialogs;
using CloudDriveUI.UI.Parts;
using CloudDriveComm.Info;
using CloudDriveComm;

namespace CloudDriveUI.UI
{
	/// <summary>
	/// Interaction logic for ResizeWindow.xaml
	/// </summary>

	[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	internal sealed partial class ResizeWindow : Window
	{

        public ResizeWindow(CloudDriveUI.DataInfo.Logic.ResizeLogic InitialLogicState = null)
        {
            InitializeComponent();

			WindowStateManager.Register(this, null, null, false);
			WindowResourceRegistrar.Register(this, "ResizeLogic", InitialLogicState);
			WindowTracker.Register(this);
        }

		internal CloudDriveUI.DataInfo.Logic.ResizeLogic Logic
		{
			get
			{
				return (CloudDriveUI.DataInfo.Logic.ResizeLogic)FindResource("ResizeLogic");
			}
			set
			{
				// Copies the incoming values into the resource found by the getter, so that same
				// object stays in place.
				Logic.CopyFrom(value);
			}
		}



		private void ButtonResize_Click(System.Object sender, System.Windows.RoutedEventArgs e)
		{
			// Moves focus off any input control before validation reads the logic.
			ButtonResize.Focus();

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
