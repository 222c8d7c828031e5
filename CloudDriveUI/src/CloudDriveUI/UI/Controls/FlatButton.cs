/*
 * WPF Button whose static constructor points DefaultStyleKey at its own type, so its look comes
 * from a FlatButton-typed style.
 */
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Controls
{
    public sealed class FlatButton : Button
    {
        public FlatButton()
        {
        }

        static FlatButton()
        {
            FlatButton.DefaultStyleKeyProperty.OverrideMetadata(typeof(FlatButton), new FrameworkPropertyMetadata(typeof(FlatButton)));
        }
    }
}
