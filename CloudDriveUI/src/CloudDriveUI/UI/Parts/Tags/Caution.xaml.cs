/*
 * WPF user control that exposes an Action dependency property a parent can bind, and invokes that
 * action from a click handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CloudDriveUI.UI.Parts.Tags
{
    /// <summary>
    /// Interaction logic for Caution.xaml
    /// </summary>
    public sealed partial class Caution : UserControl
    {
        /// <summary>
        /// The default is null, so clicks do nothing until an action is supplied.
        /// </summary>
        public static readonly DependencyProperty OpenActionProperty = DependencyProperty.Register("OpenAction", typeof(Action), typeof(Caution), new PropertyMetadata(null));

        public Action OpenAction
        {
            get { return (Action)GetValue(OpenActionProperty); }
            set { SetValue(OpenActionProperty, value); }
        }
        
        public Caution()
        {
            InitializeComponent();
        }

        public void HyperlinkCaution_Click(object sender, RoutedEventArgs e)
        {
            // Read once into a local so the check and the call see one value.
            var OpenAction = this.OpenAction;
            if (OpenAction != null)
            {
                OpenAction();
            }
        }
    }
}
