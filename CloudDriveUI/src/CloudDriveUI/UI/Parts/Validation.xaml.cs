/*
 * Code-behind for a user control whose ValidationLogic is found as the "ValidationLogic" resource;
 * assigning Logic copies values into that resource rather than replacing it.
 */
using System.Windows;
using System.Windows.Controls;
using App.Validation2;
using CloudDriveUI.DataInfo.Logic;

namespace CloudDriveUI.UI.Parts
{
    public sealed partial class Validation : UserControl
    {
        internal ValidationLogic Logic { get { return (ValidationLogic)FindResource("ValidationLogic"); } set { Logic.CopyFrom(value); } }

        public Validation()
        {
            InitializeComponent();
        }
    }
}
