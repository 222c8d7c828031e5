namespace CloudDriveUI.UI.Parts {
    public sealed partial class TextPasswordBox : System.Windows.Controls.UserControl {
        /// <summary>
        /// The four template parts are null until OnApplyTemplate runs; the change callbacks check
        /// them for null for that reason.
        /// </summary>
        private System.Windows.Controls.PasswordBox PasswordBoxMain;
        private System.Windows.Controls.TextBox TextBoxMain;
        private System.Windows.Controls.PasswordBox PasswordBoxConfirm;
        private System.Windows.Controls.TextBox TextBoxConfirm;
        public TextPasswordBox() {
            this.InitializeComponent();
            // Registers this control under the resource key "TextPasswordBoxLogic"; the call runs
            // after InitializeComponent.
            global::Binding.WindowResourceRegistrar.Register(this, "TextPasswordBoxLogic", null);
        }
        /// <summary>
        /// PasswordProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty PasswordProperty = System.Windows.DependencyProperty.Register("Password", typeof(string), typeof(CloudDriveUI.UI.Parts.TextPasswordBox), new System.Windows.FrameworkPropertyMetadata(((string)(null)), System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new System.Windows.PropertyChangedCallback(CloudDriveUI.UI.Parts.TextPasswordBox.Password_Changed)));
        /// <summary>
        /// Gets or sets the Password property.  This dependency property indicates the password which we're validating.
        /// </summary>
        public string Password {
            get {
                return ((string)(this.GetValue(CloudDriveUI.UI.Parts.TextPasswordBox.PasswordProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.TextPasswordBox.PasswordProperty, value);
            }
        }
        /// <summary>
        /// Pushes a new Password into both the masked and the plain main box, so the two views stay
        /// in sync whichever one is shown.
        /// </summary>
        private static void Password_Changed(System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) {
            CloudDriveUI.UI.Parts.TextPasswordBox obj = ((CloudDriveUI.UI.Parts.TextPasswordBox)(s));
            // The inequality checks stop an endless loop: setting a box raises its change handler,
            // which sets Password, and Password comes back here only when the value really
            // differs.
            if (((obj.PasswordBoxMain != null) 
                        && (obj.PasswordBoxMain.Password != ((string)(e.NewValue))))) {
                obj.PasswordBoxMain.Password = ((string)(e.NewValue));
            }
            if (((obj.TextBoxMain != null) 
                        && (obj.TextBoxMain.Text != ((string)(e.NewValue))))) {
                obj.TextBoxMain.Text = ((string)(e.NewValue));
            }
            // Raised on every Password change, whether it came from code, a binding, or typing.
            obj.RaiseEvent(new System.Windows.RoutedEventArgs(CloudDriveUI.UI.Parts.TextPasswordBox.PasswordChangedEvent));
        }
        /// <summary>
        /// Gets or sets the Confirmation Password property.  This dependency property indicates the comfirmation password.
        /// </summary>
        public static readonly System.Windows.DependencyProperty PasswordConfirmationProperty = System.Windows.DependencyProperty.Register("PasswordConfirmation", typeof(string), typeof(CloudDriveUI.UI.Parts.TextPasswordBox), new System.Windows.FrameworkPropertyMetadata(((string)(null)), System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new System.Windows.PropertyChangedCallback(CloudDriveUI.UI.Parts.TextPasswordBox.PasswordConfirmation_Changed)));
        /// <summary>
        /// Gets or sets the PasswordConfirmation property.  This dependency property indicates the comfirmation password.
        /// </summary>
        public string PasswordConfirmation {
            get {
                return ((string)(this.GetValue(CloudDriveUI.UI.Parts.TextPasswordBox.PasswordConfirmationProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.TextPasswordBox.PasswordConfirmationProperty, value);
            }
        }
        /// <summary>
        /// Same sync as Password_Changed, but for the confirmation pair.
        /// </summary>
        private static void PasswordConfirmation_Changed(System.Windows.DependencyObject s, System.Windows.DependencyPropertyChangedEventArgs e) {
            CloudDriveUI.UI.Parts.TextPasswordBox obj = ((CloudDriveUI.UI.Parts.TextPasswordBox)(s));
            if (((obj.PasswordBoxConfirm != null) 
                        && (obj.PasswordBoxConfirm.Password != ((string)(e.NewValue))))) {
                obj.PasswordBoxConfirm.Password = ((string)(e.NewValue));
            }
            if (((obj.TextBoxConfirm != null) 
                        && (obj.TextBoxConfirm.Text != ((string)(e.NewValue))))) {
                obj.TextBoxConfirm.Text = ((string)(e.NewValue));
            }
            // Raises the same PasswordChanged event, so handlers cannot tell a main change from a
            // confirmation change.
            obj.RaiseEvent(new System.Windows.RoutedEventArgs(CloudDriveUI.UI.Parts.TextPasswordBox.PasswordChangedEvent));
        }
        /// <summary>
        /// IsPasswordVisibleProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsPasswordVisibleProperty = System.Windows.DependencyProperty.Register("IsPasswordVisible", typeof(bool), typeof(CloudDriveUI.UI.Parts.TextPasswordBox), new System.Windows.PropertyMetadata(false));
        /// <summary>
        /// Gets or sets the IsPasswordVisible property.  This dependency property indicates whether password is visible or not.
        /// </summary>
        public bool IsPasswordVisible {
            get {
                return ((bool)(this.GetValue(CloudDriveUI.UI.Parts.TextPasswordBox.IsPasswordVisibleProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.TextPasswordBox.IsPasswordVisibleProperty, value);
            }
        }
        /// <summary>
        ///             Handles changes to the Password property.
        ///             </summary>
        public event System.Windows.RoutedEventHandler PasswordChanged {
            add {
                this.AddHandler(CloudDriveUI.UI.Parts.TextPasswordBox.PasswordChangedEvent, value);
            }
            remove {
                this.RemoveHandler(CloudDriveUI.UI.Parts.TextPasswordBox.PasswordChangedEvent, value);
            }
        }
        /// <summary>
        ///             Called when Password is changed.
        ///             </summary>
        private void raise_PasswordChanged(object sender, System.Windows.RoutedEventArgs e) {
            this.RaiseEvent(e);
        }
        /// <summary>
        /// PasswordChangedEvent Routed Event
        /// </summary>
        public static readonly System.Windows.RoutedEvent PasswordChangedEvent = System.Windows.EventManager.RegisterRoutedEvent("PasswordChanged", System.Windows.RoutingStrategy.Bubble, typeof(System.Windows.RoutedEventHandler), typeof(CloudDriveUI.UI.Parts.TextPasswordBox));
        /// <summary>
        /// ShowPasswordVisibilityProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty ShowPasswordVisibilityProperty = System.Windows.DependencyProperty.Register("ShowPasswordVisibility", typeof(System.Windows.Visibility), typeof(CloudDriveUI.UI.Parts.TextPasswordBox), new System.Windows.PropertyMetadata(System.Windows.Visibility.Visible));
        /// <summary>
        /// Gets or sets the ShowPasswordVisibility property.  This dependency property indicates the visibility of the passwordbox/textbox.
        /// </summary>
        public System.Windows.Visibility ShowPasswordVisibility {
            get {
                return ((System.Windows.Visibility)(this.GetValue(CloudDriveUI.UI.Parts.TextPasswordBox.ShowPasswordVisibilityProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.TextPasswordBox.ShowPasswordVisibilityProperty, value);
            }
        }
        /// <summary>
        /// ConfirmationVisibilityProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty ConfirmationVisibilityProperty = System.Windows.DependencyProperty.Register("ConfirmationVisibility", typeof(System.Windows.Visibility), typeof(CloudDriveUI.UI.Parts.TextPasswordBox), new System.Windows.PropertyMetadata(System.Windows.Visibility.Visible));
        /// <summary>
        /// Gets or sets the ConfirmationVisibility property.  This dependency property indicates the visibility of the confirmation control.
        /// </summary>
        public System.Windows.Visibility ConfirmationVisibility {
            get {
                return ((System.Windows.Visibility)(this.GetValue(CloudDriveUI.UI.Parts.TextPasswordBox.ConfirmationVisibilityProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.TextPasswordBox.ConfirmationVisibilityProperty, value);
            }
        }
        /// <summary>
        /// PasswordTypeHintProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty PasswordTypeHintProperty = System.Windows.DependencyProperty.Register("PasswordTypeHint", typeof(string), typeof(CloudDriveUI.UI.Parts.TextPasswordBox), new System.Windows.PropertyMetadata(CloudDriveUI.My.Resources.ResourceUI.TextPasswordBox_EnterPassword));
        /// <summary>
        /// Gets or sets the PasswordTypeHint property.  This dependency property indicates the display text of the hint control.
        /// </summary>
        public string PasswordTypeHint {
            get {
                return ((string)(this.GetValue(CloudDriveUI.UI.Parts.TextPasswordBox.PasswordTypeHintProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.TextPasswordBox.PasswordTypeHintProperty, value);
            }
        }
        /// <summary>
        /// ConfirmationTypeHintProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty ConfirmationTypeHintProperty = System.Windows.DependencyProperty.Register("ConfirmationTypeHint", typeof(string), typeof(CloudDriveUI.UI.Parts.TextPasswordBox), new System.Windows.PropertyMetadata(CloudDriveUI.My.Resources.ResourceUI.TextPasswordBox_RetypePassword));
        /// <summary>
        /// Gets or sets the ConfirmationTypeHint property.  This dependency property indicates the display text of the confirmation hint control.
        /// </summary>
        public string ConfirmationTypeHint {
            get {
                return ((string)(this.GetValue(CloudDriveUI.UI.Parts.TextPasswordBox.ConfirmationTypeHintProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.TextPasswordBox.ConfirmationTypeHintProperty, value);
            }
        }
        /// <summary>
        /// IsReadOnlyProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty IsReadOnlyProperty = System.Windows.DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(CloudDriveUI.UI.Parts.TextPasswordBox), new System.Windows.PropertyMetadata(false));
        /// <summary>
        /// Gets or sets the IsReadOnly property.  This dependency property indicates whether ctl is ReadOnly or not.
        /// </summary>
        public bool IsReadOnly {
            get {
                return ((bool)(this.GetValue(CloudDriveUI.UI.Parts.TextPasswordBox.IsReadOnlyProperty)));
            }
            set {
                this.SetValue(CloudDriveUI.UI.Parts.TextPasswordBox.IsReadOnlyProperty, value);
            }
        }
        /// <summary>
        /// Parts are assigned and filled in order. Setting one box raises its handler, which writes
        /// Password; the equality checks keep that from changing anything while the value is being
        /// copied.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            this.PasswordBoxMain = ((System.Windows.Controls.PasswordBox)(this.GetTemplateChild("PasswordBoxMain")));
            // A PasswordBox cannot be bound, so the value is copied by hand; a Password set before
            // the template was applied reaches the boxes only here.
            this.PasswordBoxMain.Password = this.Password;
            this.TextBoxMain = ((System.Windows.Controls.TextBox)(this.GetTemplateChild("TextBoxMain")));
            this.TextBoxMain.Text = this.Password;
            this.PasswordBoxConfirm = ((System.Windows.Controls.PasswordBox)(this.GetTemplateChild("PasswordBoxConfirm")));
            // Both confirmation boxes are filled from PasswordConfirmation; their change handlers
            // then find it already equal.
            this.PasswordBoxConfirm.Password = this.PasswordConfirmation;
            this.TextBoxConfirm = ((System.Windows.Controls.TextBox)(this.GetTemplateChild("TextBoxConfirm")));
            this.TextBoxConfirm.Text = this.PasswordConfirmation;
        }
        /// <summary>
        /// e.Source is used rather than sender; the handler does nothing if the source is not a
        /// PasswordBox.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Controls.PasswordBox PasswordBox = (e.Source as System.Windows.Controls.PasswordBox);
            if ((PasswordBox != null)) {
                // Setting Password runs Password_Changed, which copies the new value into
                // TextBoxMain as well.
                if ((this.Password != PasswordBox.Password)) {
                    this.Password = PasswordBox.Password;
                }
            }
        }
        private void TextBoxMain_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            System.Windows.Controls.TextBox textBox = (e.Source as System.Windows.Controls.TextBox);
            if ((textBox != null)) {
                // Keeps typing in the plain box and the masked box in sync through Password.
                if ((this.Password != textBox.Text)) {
                    this.Password = textBox.Text;
                }
            }
        }
        private void PasswordBoxConfirm_PasswordChanged(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Controls.PasswordBox PasswordBox = (e.Source as System.Windows.Controls.PasswordBox);
            if ((PasswordBox != null)) {
                // Setting PasswordConfirmation runs PasswordConfirmation_Changed, which updates
                // TextBoxConfirm.
                if ((this.PasswordConfirmation != PasswordBox.Password)) {
                    this.PasswordConfirmation = PasswordBox.Password;
                }
            }
        }
        private void TextBoxConfirm_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            System.Windows.Controls.TextBox textBox = (e.Source as System.Windows.Controls.TextBox);
            if ((textBox != null)) {
                if ((this.PasswordConfirmation != textBox.Text)) {
                    this.PasswordConfirmation = textBox.Text;
                }
            }
        }
        /// <summary>
        /// In Read Only mode, PreviewTextInput event gets raised every single time user tries to enter a text
        /// because the textbox is readonly and the values are controlled in the code behind. We don't need
        /// events to be raised for ReadOnly mode.
        /// </summary>
        private void PasswordBoxMain_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e) {
            // Only the main PasswordBox is wired to this handler, so IsReadOnly blocks typed input
            // there and nowhere else in this code; pasted text does not come through
            // PreviewTextInput.
            if ((this.IsReadOnly == true)) {
                e.Handled = true;
            }
        }
    }
}
