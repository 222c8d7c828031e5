namespace CloudDriveUI.UI.Parts {
    public sealed partial class HintedTextBox : System.Windows.Controls.UserControl {
        /// <summary>
        /// Set in OnApplyTemplate, so it stays null until the template is applied; code that runs
        /// earlier must not touch it.
        /// </summary>
        private CloudDriveUI.UI.Controls.NumericTextBox TextBoxMain;
        public HintedTextBox() {
            this.InitializeComponent();
            // Registers this control under the resource key "HintTextBoxLogic"; the call runs
            // after InitializeComponent.
            global::Binding.WindowResourceRegistrar.Register(this, "HintTextBoxLogic", null);
        }
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            this.TextBoxMain = ((CloudDriveUI.UI.Controls.NumericTextBox)(this.GetTemplateChild("TextBoxMain")));
            // Copies a Text value set before the template existed into the inner box; the copy
            // raises TextChanged, which the handler ignores because Text already equals the box
            // text.
            this.TextBoxMain.Text = this.Text;
        }
        /// <summary>
        /// Pushes edits from the inner box up to Text; nothing here pushes later changes of Text
        /// back down.
        /// </summary>
        private void TextBoxMain_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            System.Windows.Controls.TextBox textBox = (e.Source as System.Windows.Controls.TextBox);
            if ((textBox != null)) {
                // The equality check keeps a change that came from Text from being written back to
                // Text again.
                if ((this.Text != textBox.Text)) {
                    this.Text = textBox.Text;
                }
            }
        }
        /// <summary>
        /// TextProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty TextProperty = System.Windows.DependencyProperty.Register("Text", typeof(string), typeof(CloudDriveUI.UI.Parts.HintedTextBox), new System.Windows.FrameworkPropertyMetadata(null, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Gets or sets the Text property.  This dependency property indicates the text of the textbox.
        /// </summary>
        public string Text {
            get {
                return ((string)(this.GetValue(HintedTextBox.TextProperty)));
            }
            set {
                this.SetValue(HintedTextBox.TextProperty, value);
            }
        }
        /// <summary>
        /// Handles changes to the Text property.
        /// </summary>
        public event System.Windows.RoutedEventHandler TextChanged {
            add {
                this.AddHandler(HintedTextBox.TextChangedEvent, value);
            }
            remove {
                this.RemoveHandler(HintedTextBox.TextChangedEvent, value);
            }
        }
        /// <summary>
        ///             Called when Text is changed.
        ///             </summary>
        private void raise_TextChanged(object sender, System.Windows.RoutedEventArgs e) {
            base.RaiseEvent(e);
        }
        /// <summary>
        /// TextChangedEvent Routed Event
        /// </summary>
        public static readonly System.Windows.RoutedEvent TextChangedEvent = System.Windows.EventManager.RegisterRoutedEvent("TextChanged", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(CloudDriveUI.UI.Parts.HintedTextBox));
        /// <summary>
        /// HintProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty HintProperty = System.Windows.DependencyProperty.Register("Hint", typeof(string), typeof(CloudDriveUI.UI.Parts.HintedTextBox), new System.Windows.PropertyMetadata(""));
        /// <summary>
        /// Gets or sets the Hint property.  This dependency property indicates the text hint for the textbox.
        /// </summary>
        public string Hint {
            get {
                return ((string)(this.GetValue(CloudDriveUI.UI.Parts.HintedTextBox.HintProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.HintedTextBox.HintProperty, value);
            }
        }
        /// <summary>
        /// IsReadOnlyProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsReadOnlyProperty = System.Windows.DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(CloudDriveUI.UI.Parts.HintedTextBox), new System.Windows.PropertyMetadata(false));
        /// <summary>
        /// Gets or sets the IsReadOnly property.  This dependency property indicates whether ctl is ReadOnly or not.
        /// </summary>
        public bool IsReadOnly {
            get {
                return ((bool)(this.GetValue(CloudDriveUI.UI.Parts.HintedTextBox.IsReadOnlyProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.HintedTextBox.IsReadOnlyProperty, value);
            }
        }
        /// <summary>
        /// IsNumericProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsNumericProperty = System.Windows.DependencyProperty.Register("IsNumeric", typeof(bool), typeof(CloudDriveUI.UI.Parts.HintedTextBox), new System.Windows.PropertyMetadata(false));
        /// <summary>
        /// Gets or sets the IsNumeric property.  This dependency property indicates whether ctl is numeric or not.
        /// </summary>
        public bool IsNumeric {
            get {
                return ((bool)(this.GetValue(CloudDriveUI.UI.Parts.HintedTextBox.IsNumericProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.HintedTextBox.IsNumericProperty, value);
            }
        }
    }
}
