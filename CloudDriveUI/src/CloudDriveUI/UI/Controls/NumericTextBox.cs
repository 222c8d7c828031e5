/*
 * WPF text box that, while IsNumeric is true (the default), rejects typed text, the space key and
 * pasted text that do not parse as a long. Each path is checked on its own, in a key handler, a
 * text-input handler and a paste handler registered in the constructor.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CloudDriveUI.UI.Controls
{
    public sealed class NumericTextBox : TextBox
    {
        public static readonly DependencyProperty IsNumericProperty;

        static NumericTextBox()
        {
            NumericTextBox.IsNumericProperty = DependencyProperty.Register("IsNumeric", typeof(bool), typeof(NumericTextBox), (PropertyMetadata)new System.Windows.PropertyMetadata((object)true));
        }

        public bool IsNumeric
        {
            get
            {
                return Conversions.ToBoolean(this.GetValue(NumericTextBox.IsNumericProperty));
            }
            set
            {
                this.SetValue(NumericTextBox.IsNumericProperty, (object)value);
            }
        }

        public NumericTextBox()
        {
            DataObject.AddPastingHandler((DependencyObject)this, new DataObjectPastingEventHandler(this.PastingHandler));
        }

        /// <summary>
        /// Space is filtered here, since a TextBox does not report it through PreviewTextInput.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (this.IsNumeric && e.Key == Key.Space)
                e.Handled = true;
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Only the typed chunk is parsed, not the resulting text. "5" passes, but "-" and "."
        /// fail, so a minus sign cannot be typed, although "-5" can be pasted.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            long num;
            if (this.IsNumeric && !long.TryParse(e.Text, out num))
                e.Handled = true;
            base.OnPreviewTextInput(e);
        }

        /// <summary>
        /// Cancels a paste only when text data is present and fails to parse as a long. For
        /// example, "12a" is cancelled and "123" is allowed, while pastes with no text format pass
        /// through.
        /// </summary>
        private void PastingHandler(object Sender, DataObjectPastingEventArgs E)
        {
            long num;
            if (this.IsNumeric && E.DataObject.GetDataPresent(DataFormats.Text) && !long.TryParse(Convert.ToString(RuntimeHelpers.GetObjectValue(E.DataObject.GetData(DataFormats.Text))), out num))
                E.CancelCommand();
        }
    }
}
