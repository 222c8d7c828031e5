using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts
{
    /// <summary>
    /// A condition row whose ConditionLogic shows a tick while IsSatisfied and a cross otherwise.
    /// </summary>
    internal sealed class ConditionControl : Control
    {
        public static readonly DependencyProperty IsSatisfiedProperty = DependencyProperty.Register("IsSatisfied", typeof(bool), typeof(ConditionControl), new PropertyMetadata(false));

        public bool IsSatisfied
        {
            get { return (bool)GetValue(IsSatisfiedProperty); }
            set { SetValue(IsSatisfiedProperty, value); }
        }
    }
}
