namespace CloudDriveUI.UI.Parts {
    public sealed partial class SizeSelector : System.Windows.Controls.UserControl {
        public SizeSelector() {
            this.InitializeComponent();
            // Registers this control under the resource key "SizePickerLogic"; the Logic getter
            // looks up the same key.
            global::Binding.WindowResourceRegistrar.Register(this, "SizePickerLogic", null);
        }
        /// <summary>
        /// The getter throws if the "SizePickerLogic" resource is missing or is not a
        /// SizePickerLogic.
        /// </summary>
        internal CloudDriveUI.DataInfo.Logic.SizePickerLogic Logic {
            get {
                return ((CloudDriveUI.DataInfo.Logic.SizePickerLogic)(this.FindResource("SizePickerLogic")));
            }
            // Assigning does not replace the resource; the value's state is copied into the
            // existing instance, so the object reference stays the same.
            set {
                ((global::App.Validation2.ValidatedControlLogic<CloudDriveUI.UI.Parts.SizeSelector, object>)(this.Logic)).CopyFrom(((global::App.Validation2.DynamicLogic)(value)));
            }
        }
        /// <summary>
        /// SizesProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty SizesProperty = System.Windows.DependencyProperty.Register("Sizes", typeof(System.Collections.Generic.IEnumerable<ulong>), typeof(CloudDriveUI.UI.Parts.SizeSelector), new System.Windows.PropertyMetadata(((System.Windows.PropertyChangedCallback)(null))));
        /// <summary>
        /// Gets or sets the Sizes property.  This dependency property indicates the sizes list to be displayed in the ComboBox list.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ulong> Sizes {
            get {
                return ((System.Collections.Generic.IEnumerable<ulong>)(this.GetValue(CloudDriveUI.UI.Parts.SizeSelector.SizesProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.SizeSelector.SizesProperty, value);
            }
        }
        /// <summary>
        /// SelectedSizeProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty SelectedSizeProperty = System.Windows.DependencyProperty.Register("SelectedSize", typeof(ulong?), typeof(CloudDriveUI.UI.Parts.SizeSelector), new System.Windows.PropertyMetadata(((System.Windows.PropertyChangedCallback)(null))));
        /// <summary>
        /// Gets or sets the SelectedSize property.  This dependency property indicates the Selected size in the ComboBox control.
        /// </summary>
        public ulong? SelectedSize {
            // Null means no size is selected; NoneText is the text shown for that case.
            get {
                return ((ulong? )(this.GetValue(CloudDriveUI.UI.Parts.SizeSelector.SelectedSizeProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.SizeSelector.SelectedSizeProperty, value);
            }
        }
        /// <summary>
        /// NoneTextProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty NoneTextProperty = System.Windows.DependencyProperty.Register("NoneText", typeof(string), typeof(CloudDriveUI.UI.Parts.SizeSelector), new System.Windows.PropertyMetadata(("[" + CloudDriveUI.My.Resources.ResourceUI.General_Off + "]")));
        /// <summary>
        /// Gets or sets the display value in case of Selected Size is None.
        /// </summary>
        public string NoneText {
            get {
                return ((string)(this.GetValue(CloudDriveUI.UI.Parts.SizeSelector.NoneTextProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.SizeSelector.NoneTextProperty, value);
            }
        }
    }
}
