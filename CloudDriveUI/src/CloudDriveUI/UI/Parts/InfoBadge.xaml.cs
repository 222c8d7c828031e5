using Microsoft.VisualBasic.CompilerServices;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CloudDriveUI.UI.Parts
{
    [DesignerGenerated]
    public sealed class InfoBadge : UserControl, IComponentConnector
    {
        public static readonly DependencyProperty IconProperty;

        public static readonly DependencyProperty IconStretchProperty;

        public static readonly DependencyProperty IconSizeProperty;

        public static readonly DependencyProperty TextProperty;

        [AccessedThroughProperty("Info")]
        private InfoBadge _Info;

        private bool _contentLoaded;

        static InfoBadge()
        {
            IconProperty = System.Windows.DependencyProperty.Register("Icon", typeof(System.Windows.Media.ImageSource), typeof(InfoBadge), new System.Windows.PropertyMetadata((object)new System.Windows.Media.Imaging.BitmapImage(new System.Uri("pack://application:,,,/CloudDrive.UI;component/Resources/info_24.png"))));
            IconStretchProperty = System.Windows.DependencyProperty.Register("IconStretch", typeof(System.Windows.Media.Stretch), typeof(InfoBadge), new System.Windows.PropertyMetadata((object)System.Windows.Media.Stretch.None));
            IconSizeProperty = System.Windows.DependencyProperty.Register("IconSize", typeof(double), typeof(InfoBadge), new System.Windows.PropertyMetadata((object)double.NaN));
            TextProperty = System.Windows.DependencyProperty.Register("Text", typeof(string), typeof(InfoBadge), new System.Windows.PropertyMetadata((System.Windows.PropertyChangedCallback)null));
        }

        public InfoBadge()
        {
            InitializeComponent();
        }

        public ImageSource Icon
        {
            get
            {
                return (ImageSource)this.GetValue(InfoBadge.IconProperty);
            }
            set
            {
                this.SetValue(InfoBadge.IconProperty, value);
            }
        }

        public Stretch IconStretch
        {
            get
            {
                return (Stretch)Conversions.ToInteger(this.GetValue(InfoBadge.IconStretchProperty));
            }
            set
            {
                this.SetValue(InfoBadge.IconStretchProperty, value);
            }
        }

        public double IconSize
        {
            get
            {
                return Conversions.ToDouble(this.GetValue(InfoBadge.IconSizeProperty));
            }
            set
            {
                this.SetValue(InfoBadge.IconSizeProperty, value);
            }
        }
        public string Text
        {
            get
            {
                return Conversions.ToString(this.GetValue(InfoBadge.TextProperty));
            }
            set
            {
                this.SetValue(InfoBadge.TextProperty, value);
            }
        }
        internal InfoBadge Info
        {
            get
            {
                return this._Info;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Info = value;
            }
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (this._contentLoaded)
            {
                return;
            }
            this._contentLoaded = true;
            Uri resourceLocator = new Uri("/CloudDrive.UI;component/ui/parts/info.xaml", System.UriKind.Relative);
            Application.LoadComponent(this, resourceLocator);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                this.Info = (InfoBadge)target;
                return;
            }
            this._contentLoaded = true;
        }
    }
}
