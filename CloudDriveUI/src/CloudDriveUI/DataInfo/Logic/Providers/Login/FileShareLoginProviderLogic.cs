#region

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using App.Validation2;
using CloudDriveUI.My.Resources;
using CloudDriveUI.UI.Parts;
using CloudDriveUI.UI.Providers.Login.FileShare;
using Ookii.Dialogs;
using Validation = CloudDriveUI.UI.Parts.Validation;

#endregion

namespace CloudDriveUI.DataInfo.Logic.Providers.Login
{
    /// <summary>
    /// Logic for FileShare login forms.
    /// </summary>
    internal sealed partial class FileShareLoginProviderLogic
        : ValidatedControlLogic<LoginProviderUI, object>
    {
        static FileShareLoginProviderLogic()
        {
            // These names identify the values in the shared store used by GetValue and SetValue;
            // they must match the names the bindings use.
            DomainProperty = "Domain";
            UserNameProperty = "UserName";
            PasswordProperty = "Password";
            PathProperty = "Path";
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FileShareLoginProviderLogic()
        {
            ValidateWeak += FileShareLoginProviderLogic_ValidateWeak;

            // Validation stays off until EnableValidation is called, so an empty form is not
            // flagged as invalid before the user has had a chance to fill it in.
            _ValidationEnabled = false;
        }

        /// <summary>
        /// Browse button.
        /// </summary>
        private Button ButtonBrowse
        {
            get { return _ButtonBrowse; }
            set
            {
                RoutedEventHandler val = ButtonBrowse_Click;

                // The handler is detached from the previous button before the field is replaced,
                // so a button that is assigned twice never fires the click handler twice and a
                // discarded button does not keep this object alive.
                Button button = _ButtonBrowse;
                if (button != null)
                    button.Click -= val;

                _ButtonBrowse = value;

                button = _ButtonBrowse;
                if (button != null)
                    button.Click += val;
            }
        }

        /// <summary>
        /// Handles the Click event of the ButtonBrowse control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void ButtonBrowse_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new VistaFolderBrowserDialog();

            // Browsing starts at the user's network shortcuts folder, where mapped shares usually
            // appear. The path is changed only when the user confirms with OK.
            dialog.RootFolder = Environment.SpecialFolder.NetworkShortcuts;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                SetValue(PathProperty, dialog.SelectedPath);
        }

        /// <summary>
        /// Validation logic for a control.
        /// </summary>
        private ValidationLogic _UserNameValidationLogic
        {
            get { return __UserNameValidationLogic; }
            set
            {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> val = _UserNameValidationLogic_ValidateWeak;

                // The detach, store, attach order is the same as for ButtonBrowse: reassigning the
                // logic moves the handler rather than duplicating it.
                var logic = __UserNameValidationLogic;
                if (logic != null)
                    logic.ValidateWeak -= val;

                __UserNameValidationLogic = value;

                logic = __UserNameValidationLogic;
                if (logic != null)
                    logic.ValidateWeak += val;
            }
        }

        /// <summary>
        /// Validation logic for a control.
        /// </summary>
        private ValidationLogic _PasswordValidationLogic
        {
            get { return __PasswordValidationLogic; }
            set
            {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> val = _PasswordValidationLogic_ValidateWeak;

                var logic = __PasswordValidationLogic;
                if (logic != null)
                    logic.ValidateWeak -= val;

                __PasswordValidationLogic = value;

                logic = __PasswordValidationLogic;
                if (logic != null)
                    logic.ValidateWeak += val;
            }
        }

        /// <summary>
        /// Validation logic for a control.
        /// </summary>
        private ValidationLogic _PathValidationLogic
        {
            get { return __PathValidationLogic; }
            set
            {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> val = _PathValidationLogic_ValidateWeak;

                var logic = __PathValidationLogic;
                if (logic != null)
                    logic.ValidateWeak -= val;

                __PathValidationLogic = value;

                logic = __PathValidationLogic;
                if (logic != null)
                    logic.ValidateWeak += val;
            }
        }

        /// <summary>
        /// Handles the ValidateWeak event of the _UserNameValidationLogic control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void _UserNameValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            // Whitespace-only input counts as missing, the same as null or empty. While validation
            // is disabled this handler leaves the result untouched, so the field passes.
            if (_ValidationEnabled && string.IsNullOrWhiteSpace(GetValue<string>(UserNameProperty)))
            {
                e.Result.IsValid = false;
                e.Result.InvalidReason = ResourceUI.General_InvalidUserName;
            }
        }

        /// <summary>
        /// Handles the ValidateWeak event of the _PasswordValidationLogic control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void _PasswordValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled && string.IsNullOrWhiteSpace(GetValue<string>(PasswordProperty)))
            {
                e.Result.IsValid = false;
                e.Result.InvalidReason = ResourceUI.General_InvalidPassword;
            }
        }

        /// <summary>
        /// Handles the ValidateWeak event of the _PathValidationLogic control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void _PathValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled && string.IsNullOrWhiteSpace(GetValue<string>(PathProperty)))
            {
                e.Result.IsValid = false;
                e.Result.InvalidReason = ResourceUI.FileShareProvider_InvalidPath;
            }
        }

        /// <summary>
        /// Handles the ValidateWeak event of the Logic control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void FileShareLoginProviderLogic_ValidateWeak(object sender,
            ValidatedControlLogic<LoginProviderUI, object>.ValidateEventArgs e)
        {
            // Path is checked first, then user name, then password; only the first failing check's
            // reason is reported, so the order decides which message the user sees. A null entry
            // means InitializeUI has not wired the controls yet, and the form is marked invalid
            // without a reason.
            foreach (var val in new[] {_PathValidationLogic, _UserNameValidationLogic, _PasswordValidationLogic})
            {
                if (val == null)
                {
                    e.Result.IsValid = false;
                    break;
                }

                val.Validate();

                if (!val.IsValid)
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = val.InvalidReason;
                    break;
                }
            }
        }

        /// <summary>
        /// Enables validation on the properties to be managed, belongs to us, and is not the model.
        /// </summary>
        public void EnableValidation()
        {
            // Nothing in this class turns validation off again once it has been enabled.
            _ValidationEnabled = true;
        }

        /// <summary>
        /// Called when properties are changed.
        /// </summary>
        protected override void OnChanged()
        {
            // The base change handling runs first, so each control is validated against the values
            // as they stand after it.
            base.OnChanged();

            // Each control's Validate runs only when it has been assigned, so this is a no-op
            // before InitializeUI and while validation is disabled.
            if (_ValidationEnabled)
            {
                if (_UserNameValidationLogic != null)
                    _UserNameValidationLogic.Validate();
                if (_PasswordValidationLogic != null)
                    _PasswordValidationLogic.Validate();
                if (_PathValidationLogic != null)
                    _PathValidationLogic.Validate();
            }
        }

        /// <summary>
        /// Called to initialize UI.
        /// </summary>
        protected override void InitializeUI()
        {
            // The button is assigned through its property so the click handler is attached;
            // assigning the backing field directly would leave Browse doing nothing.
            ButtonBrowse = Control.ButtonBrowse;

            _UserNameValidationLogic = Control.ValidationUserName.Logic;
            _PasswordValidationLogic = Control.ValidationPassword.Logic;
            _PathValidationLogic = Control.ValidationPath.Logic;

            // Validation is run once after wiring, so controls reflect the current values as soon
            // as the UI exists.
            OnChanged();
        }

        /// <summary>
        /// Sets the credential values.
        /// </summary>
        /// <param name="Values">The values.</param>
        public void SetCredentialValues(IDictionary<string, string> Values)
        {
            // Only "SharePath" is read from the saved values; a missing key leaves the current
            // path as it was. The domain, user name and password are never pre-filled here.
            if (Values.ContainsKey("SharePath"))
                SetValue(PathProperty, Values["SharePath"]);

            // OnChanged runs even when no path was set, so the validation state is refreshed
            // either way.
            OnChanged();
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <returns></returns>
        public FileShareLoginProviderState GetState()
        {
            var state = new FileShareLoginProviderState();

            // All four values are read under a single store lock, so the state holds one
            // consistent snapshot rather than a mix of values taken before and after a concurrent
            // change.
            using (Main.Store.UsingLockContext())
            {
                // Domain has no validation logic and may be null or empty in the returned state.
                state.Domain = GetValue<string>(DomainProperty);
                state.UserName = GetValue<string>(UserNameProperty);
                state.Password = GetValue<string>(PasswordProperty);
                state.Path = GetValue<string>(PathProperty);
            }

            return state;
        }

        /// <summary>
        /// Saved state.
        /// </summary>
        public sealed partial class FileShareLoginProviderState
        {
        }
    }
}
