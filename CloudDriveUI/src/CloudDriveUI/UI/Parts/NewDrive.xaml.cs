/*
 * Forwards the Attach link and the Delete button to same-named public instance methods on whatever
 * object is the `DataContext`, found by reflection at click time. When there is no `DataContext`
 * or no such method, the click does nothing.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CloudDriveUI.UI.Controls;

namespace CloudDriveUI.UI.Parts
{
    public sealed partial class NewDrive
    {
        public NewDrive()
        {
            InitializeComponent();
        }

        private void LinkAttach_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                var Method = DataContext.GetType().GetMethod("Attach", BindingFlags.Public | BindingFlags.Instance);
                if (Method != null)
                {
                    // Passing null arguments requires `Attach` to take no parameters, or `Invoke`
                    // throws.
                    Method.Invoke(DataContext, null);
                }
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                var Method = DataContext.GetType().GetMethod("Delete", BindingFlags.Public | BindingFlags.Instance);
                if (Method != null)
                {
                    // `Delete` must likewise take no parameters; any exception it throws surfaces
                    // wrapped by `Invoke`.
                    Method.Invoke(DataContext, null);
                }
            }
        }
    }
}
