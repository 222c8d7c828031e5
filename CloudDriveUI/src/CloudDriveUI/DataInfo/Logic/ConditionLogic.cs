/*
 * Turns whether the condition control is satisfied into two opposite visibilities, so exactly one
 * of the cross and check marks shows.
 */
using Cove.GUI;
using CoveUtil.Info;
using System.Windows;
using App.Validation2;

namespace CloudDriveUI.DataInfo.Logic
{
    internal sealed class ConditionLogic : ValidatedControlLogic<CloudDriveUI.UI.Parts.ConditionControl, object>
    {
        public ConditionLogic()
        {
        }

        /// <summary>
        /// Visible only when the condition is not satisfied; CheckVisibility below is its opposite.
        /// </summary>
        public Visibility XVisibility
        {
            get
            {
                return Control.IsSatisfied ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Visibility CheckVisibility
        {
            get
            {
                return Control.IsSatisfied ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
