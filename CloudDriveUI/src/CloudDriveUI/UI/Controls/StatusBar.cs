/*
 * A ProgressBar subclass that uses its own default style from the theme and never takes keyboard
 * focus.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI.Controls
{
    public sealed class StatusBar : ProgressBar
    {
        static StatusBar()
        {
            // Without this override the control would keep the ProgressBar style instead of the
            // one keyed to StatusBar.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusBar), new FrameworkPropertyMetadata(typeof(StatusBar)));
            FocusableProperty.OverrideMetadata(typeof(StatusBar), new FrameworkPropertyMetadata(false));
        }

        public StatusBar() : base()
        {
        }
    }
}
