using App.Validation2;
using Binding;
using CloudDriveComm;
using CloudDriveDialogs;
using CloudDriveUI.DataInfo.Logic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace CloudDriveUI.UI
{
    [DesignerGenerated()]
    internal sealed partial class Performance : Window, IComponentConnector
    {

        internal PerformanceLogic Logic
        {
            get
            {
                return (PerformanceLogic)FindResource("PerformanceLogic");
            }

            set
            {
                Logic.CopyFrom(value);
            }
        }

        #region ' Construction / Destruction '
        public Performance(DynamicLogic InitialLogic = null)
        {
            InitializeComponent();
            WindowStateManager.Register(this, null, null, false);
            WindowResourceRegistrar.Register(this, "PerformanceLogic", InitialLogic);
            WindowTracker.Register(this);
        }
        #endregion

        private void ButtonSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ButtonSave.Focus();

            Logic.Validate();
            if (Logic.IsValid == false)
            {
                MessageDialogs.ShowMessage(Logic.InvalidReason, null);
                return;
            }

            try
            {
                var _state = ((PerformanceLogic.PerformanceState)Logic.GetState());
                var _comm = Comm1.Create();
                _comm.SetDiskOptions(_state.CloudDriveUid, _state.DiskOptions);
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(My.Resources.ResourceUI.General_ErrorSaving, ex);
            }
        }
    }
}
