/*
 * WPF user control that exposes a bindable Text dependency property, which reads "Warning" when no
 * value has been set.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI.Parts.Tags
{
    /// <summary>
    /// Interaction logic for Warning.xaml
    /// </summary>
    public sealed partial class Warning : UserControl
    {
        /// <summary>
        /// Clearing the local value brings back the "Warning" default, while setting null stores
        /// null instead.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(Warning), new PropertyMetadata("Warning"));

        public string Text
        {
            get { return Conversions.ToString(GetValue(TextProperty)); }
            set { SetValue(TextProperty, value); }
        }
        
        public Warning()
        {
            InitializeComponent();
        }
    }
}
