/*
 * Tests a string against a regular expression and reports the result to bindings. Text is a
 * dependency property, and its change callback raises PropertyChanged for every property, so
 * bindings re-read IsMatch and IsNotMatch. Pattern and IgnoreCase are plain fields that raise
 * nothing, so changing only them refreshes no binding until Text changes again. IsMatch builds a
 * new Regex on each read.
 */
namespace App.Validation2 {
    internal sealed class RegexMatchControl : System.Windows.Controls.Control, System.ComponentModel.INotifyPropertyChanged {
        public RegexMatchControl() {
        }
        public string Text {
            get {
                return ((string)(this.GetValue(global::App.Validation2.RegexMatchControl.TextProperty)));
            }
            set {
                this.SetValue(global::App.Validation2.RegexMatchControl.TextProperty, value);
            }
        }
        /// <summary>
        /// Registered as TextProperty's change callback. The cast holds because the class is sealed
        /// and the property is registered for this type.
        /// </summary>
        private static void Text_Changed(System.Windows.DependencyObject obj, System.Windows.DependencyPropertyChangedEventArgs e) {
            ((global::App.Validation2.RegexMatchControl)(obj)).OnChanged();
        }
        /// <summary>
        ///             Gets or sets the Pattern property.
        ///             </summary>
        public string Pattern {
            get {
                return this.pattern;
            }
            set {
                this.pattern = value;
            }
        }
        /// <summary>
        ///             Gets or sets the IgnoreCase property.
        ///             </summary>
        public bool IgnoreCase {
            get {
                return this.ignoreCase;
            }
            set {
                this.ignoreCase = value;
            }
        }
        /// <summary>
        ///             Gets the IsNotMatch property.
        ///             </summary>
        public bool IsNotMatch {
            get {
                // Negates IsMatch, so each read also builds a new Regex.
                return !this.IsMatch;
            }
        }
        /// <summary>
        ///             Gets the IsMatch property.
        ///             </summary>
        public bool IsMatch {
            get {
                // The default options value is None, so IgnoreCase is the only flag that can be
                // added.
                System.Text.RegularExpressions.RegexOptions options = default(System.Text.RegularExpressions.RegexOptions);
                if (this.IgnoreCase) {
                    options = (options | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                string __string1 = this.Pattern;
                // A null Pattern becomes "", and an empty pattern matches any input, so IsMatch is
                // true while Pattern is unset.
                if ((__string1 == null)) {
                    __string1 = "";
                }
                // An invalid pattern makes this constructor throw ArgumentException on every read.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(__string1, options);
                string __string2 = this.Text;
                // A null Text becomes "", so with pattern "^\d+$" a cleared control does not
                // match, while "42" does.
                if ((__string2 == null)) {
                    __string2 = "";
                }
                // Matches anywhere in the input unless the pattern is anchored. For example, "\d"
                // matches "a1".
                return regex.IsMatch(__string2);
            }
        }
        private string pattern;
        private bool ignoreCase = false;
        /// <summary>
        ///             INotifyPropertyChanged implementation
        ///             </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnChanged() {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot leave it null.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if ((handler != null)) {
                // An empty property name means that all properties changed.
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(""));
            }
        }
        /// <summary>
        /// TextProperty Dependency Property
        /// </summary>
        public static readonly System.Windows.DependencyProperty TextProperty = System.Windows.DependencyProperty.Register("Text", typeof(string), typeof(global::App.Validation2.RegexMatchControl), new System.Windows.FrameworkPropertyMetadata(((string)(null)), new System.Windows.PropertyChangedCallback(global::App.Validation2.RegexMatchControl.Text_Changed)));
    }
}
