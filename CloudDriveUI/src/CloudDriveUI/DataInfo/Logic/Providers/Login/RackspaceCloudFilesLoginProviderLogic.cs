/*
 * Backs the Rackspace Cloud Files login form. It keeps the form's values in the base class's keyed
 * store, shows or hides input fields based on the selected authentication type and container
 * option, and checks entries through nine per-field validation controls. InitializeUI must run
 * first: it sets the default authentication type, region and new-container option, attaches a
 * handler to each field's validation control, and builds the ordered array that Me_ValidateWeak
 * and OnChanged walk. Field checks stay silent until EnableValidation is called.
 * SetCredentialValues fills the form from saved key/value pairs, and GetState copies the current
 * entries into a trimmed RackspaceCloudFilesLoginProviderState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using App.Validation2;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveUI.My.Resources;
using CloudDriveUI.UI.Parts;
using CloudDriveUI.UI.Providers.Login.RackspaceCloudFiles;
using CoveUtil.DataInfo;
using static CloudDriveComm.Info.ProviderSecret.RackspaceProviderSecret;

namespace CloudDriveUI.DataInfo.Logic.Providers.Login
{
    /// <summary>
    /// The UI type parameter is the login control whose Validation* children are read in
    /// InitializeUI; every form value lives in the base store under the key strings below, read
    /// with GetValue and written with SetValue.
    /// </summary>
    internal sealed class RackspaceCloudFilesLoginProviderLogic : ValidatedControlLogic<LoginProviderUI, object>
    {

        // Poperty Names in Storage
        public static readonly string AuthenticationTypesProperty;
        public static readonly string SelectedAuthenticationTypeProperty;
        public static readonly string UserNameProperty;
        public static readonly string PasswordProperty;
        public static readonly string ApiKeyProperty;
        public static readonly string TokenProperty;
        public static readonly string TenantIdProperty;
        public static readonly string TenantNameProperty;
        public static readonly string NewContainersCheckedProperty;
        public static readonly string UseExistingContainerCheckedProperty;
        public static readonly string ContainerNameProperty;
        public static readonly string RegionsProperty;
        public static readonly string SelectedRegionProperty;

        /// <summary>
        /// Backing fields for the wrapper properties below; assign through the wrappers so the
        /// handler subscription moves with the value.
        /// </summary>
        private ValidationLogic __AuthenticationValidationLogic;
        private ValidationLogic __UserNameValidationLogic;
        private ValidationLogic __PasswordValidationLogic;
        private ValidationLogic __ApiKeyValidationLogic;
        private ValidationLogic __TokenValidationLogic;
        private ValidationLogic __TenantIdValidationLogic;
        private ValidationLogic __TenantNameValidationLogic;
        private ValidationLogic __RegionValidationLogic;
        private ValidationLogic __ContainerNameValidationLogic;

        /// <summary>
        /// Built once in InitializeUI; its order decides which field's failure Me_ValidateWeak
        /// reports first.
        /// </summary>
        private ValidationLogic[] ValidationLogics;
        /// <summary>
        /// False until EnableValidation is called; while false, every per-field handler returns
        /// without touching its result.
        /// </summary>
        private bool _ValidationEnabled;

        /// <summary>
        /// Keys for values that have a property on this class use nameof, so renaming the property
        /// renames its key; user name, password, API key, token, tenant id, tenant name and
        /// container name have no property here and are plain literals used only through GetValue
        /// and SetValue.
        /// </summary>
        static RackspaceCloudFilesLoginProviderLogic()
        {
            AuthenticationTypesProperty = nameof(AuthenticationTypes);
            SelectedAuthenticationTypeProperty = nameof(SelectedAuthenticationType);
            UserNameProperty = "UserName";
            PasswordProperty = "Password";
            ApiKeyProperty = "ApiKey";
            TokenProperty = "Token";
            TenantIdProperty = "TenantId";
            TenantNameProperty = "TenantName";
            NewContainersCheckedProperty = nameof(NewContainersChecked);
            UseExistingContainerCheckedProperty = nameof(UseExistingContainerChecked);
            ContainerNameProperty = "ContainerName";
            RegionsProperty = nameof(Regions);
            SelectedRegionProperty = nameof(SelectedRegion);
        }

        public RackspaceCloudFilesLoginProviderLogic()
        {
            // Subscribing to its own ValidateWeak lets a whole-form validation run the per-field
            // checks in Me_ValidateWeak.
            ValidateWeak += Me_ValidateWeak;
            _ValidationEnabled = false;
        }

        /// <summary>
        /// Available authentication methods.
        /// </summary>
        public IEnumerable<DisplayDataItem<AuthenticationTypes>> AuthenticationTypes =>
                new[] { new DisplayDataItem<AuthenticationTypes>(RackspaceProviderSecret.AuthenticationTypes.UserNameApiKey, _ => "User name / API key"),
                    new DisplayDataItem<AuthenticationTypes>(RackspaceProviderSecret.AuthenticationTypes.UserNamePassword, _ => "User name / password"),
                    new DisplayDataItem<AuthenticationTypes>(RackspaceProviderSecret.AuthenticationTypes.Token, _ => "Token") };

        /// <summary>
        /// Gets or sets the selected authentication type.
        /// </summary>
        public DisplayDataItem<AuthenticationTypes> SelectedAuthenticationType
        {
            get => GetValue<DisplayDataItem<AuthenticationTypes>>(SelectedAuthenticationTypeProperty);

            set
            {
                // Skips the store write when the new item equals the current one, as decided by
                // DisplayDataItem's Equals.
                if (!Equals(SelectedAuthenticationType, value))
                {
                    SetValue(SelectedAuthenticationTypeProperty, value);
                }
            }
        }


        /// <summary>
        /// Determines which controls are visible based on the selected authentication type.
        /// </summary>
        public Visibility UserNameVisibility
        {
            get
            {
                Visibility vis;

                // UserNameApiKey and UserNamePassword both need a user name; Token, None and any
                // other value collapse the field. The getter reads Item directly, so it relies on
                // InitializeUI having set a selection.
                switch (SelectedAuthenticationType.Item)
                {
                    case RackspaceProviderSecret.AuthenticationTypes.UserNameApiKey:
                    case RackspaceProviderSecret.AuthenticationTypes.UserNamePassword:
                    {
                        vis = Visibility.Visible;

                        break;
                    }

                    default:
                    {
                        vis = Visibility.Collapsed;

                        break;
                    }
                }

                return vis;
            }
        }

        public Visibility PasswordVisibility
        {
            get
            {
                Visibility vis;

                // Only the user-name/password method shows the password box, the same condition
                // the password handler checks.
                if (SelectedAuthenticationType.Item == RackspaceProviderSecret.AuthenticationTypes.UserNamePassword)
                {
                    vis = Visibility.Visible;
                }
                else
                {
                    vis = Visibility.Collapsed;
                }

                return vis;
            }
        }

        public Visibility ApiKeyVisibility
        {
            get
            {
                Visibility vis;

                // Only the user-name/API-key method shows the key box, the same condition the API
                // key handler checks.
                if (SelectedAuthenticationType.Item == RackspaceProviderSecret.AuthenticationTypes.UserNameApiKey)
                {
                    vis = Visibility.Visible;
                }
                else
                {
                    vis = Visibility.Collapsed;
                }

                return vis;
            }
        }

        public Visibility TokenVisibility
        {
            get
            {
                Visibility vis;

                // Only the Token method shows the token box, the same condition the token handler
                // checks.
                if (SelectedAuthenticationType.Item == RackspaceProviderSecret.AuthenticationTypes.Token)
                {
                    vis = Visibility.Visible;
                }
                else
                {
                    vis = Visibility.Collapsed;
                }

                return vis;
            }
        }


        public bool NewContainersChecked
        {
            get => GetValue<bool>(NewContainersCheckedProperty);

            set
            {
                // Setting this true clears the other option through SetValue rather than through
                // its setter, so the two setters never call each other; setting it false leaves
                // the other option alone, so both can be false at once.
                if (value)
                {
                    SetValue(UseExistingContainerCheckedProperty, false);
                }

                SetValue(NewContainersCheckedProperty, value);
            }
        }

        public bool UseExistingContainerChecked
        {
            get => GetValue<bool>(UseExistingContainerCheckedProperty);

            set
            {
                // Mirror of NewContainersChecked: restoring a saved container name sets this true,
                // which stores NewContainersChecked as false before storing true here.
                if (value)
                {
                    SetValue(NewContainersCheckedProperty, false);
                }

                SetValue(UseExistingContainerCheckedProperty, value);
            }
        }


        public Visibility ContainerNameVisibility
        {
            get
            {
                Visibility vis;

                // The container name box is shown only in existing-container mode, the only case
                // in which its handler checks the name.
                if (UseExistingContainerChecked)
                {
                    vis = Visibility.Visible;
                }
                else
                {
                    vis = Visibility.Collapsed;
                }

                return vis;
            }
        }


        /// <summary>
        /// A new array is built on each read. The first item has an empty code and means automatic
        /// region choice; InitializeUI selects it by default and GetState turns its empty code into
        /// a null Region.
        /// </summary>
        public IEnumerable<DisplayDataItem<string>> Regions =>
            new[] { new DisplayDataItem<string>("", _ => "(Automatic)"),
                    new DisplayDataItem<string>("ORD", _ => "Chicago (ORD)"),
                    new DisplayDataItem<string>("DFW", _ => "Dallas/Ft. Worth (DFW)"),
                    new DisplayDataItem<string>("HKG", _ => "Hong Kong (HKG)"),
                    new DisplayDataItem<string>("LON", _ => "London (LON)"),
                    new DisplayDataItem<string>("IAD", _ => "Northern Virginia (IAD)"),
                    new DisplayDataItem<string>("SYD", _ => "Sydney (SYD)") };


        /// <summary>
        /// Gets or sets the selected region.
        /// </summary>
        public DisplayDataItem<string> SelectedRegion
        {
            get => GetValue<DisplayDataItem<string>>(SelectedRegionProperty);

            set
            {
                // Same equality guard as SelectedAuthenticationType, so reselecting an equal item
                // does not write to the store.
                if (!Equals(SelectedRegion, value))
                {
                    SetValue(SelectedRegionProperty, value);
                }
            }
        }


        // Validation
        private ValidationLogic _AuthenticationValidationLogic
        {
            get => __AuthenticationValidationLogic;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Moves the handler from the old validation logic to the new one: it unsubscribes
                // from the previous instance, stores the value, then subscribes to the stored one.
                // Reassigning the same instance unsubscribes and then subscribes once, so the
                // handler is never attached twice, and assigning null only detaches it. The
                // Synchronized attribute locks on this instance for the swap.
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> wveh = _AuthenticationValidationLogic_ValidateWeak;
                ValidationLogic TempvalidationLogic = __AuthenticationValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak -= wveh;
                }

                __AuthenticationValidationLogic = value;
                TempvalidationLogic = __AuthenticationValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak += wveh;
                }
            }
        }

        private ValidationLogic _UserNameValidationLogic
        {
            get => __UserNameValidationLogic;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same swap as the authentication wrapper, for the user name handler.
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> wveh = _UserNameValidationLogic_ValidateWeak;
                ValidationLogic TempvalidationLogic = __UserNameValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak -= wveh;
                }

                __UserNameValidationLogic = value;
                TempvalidationLogic = __UserNameValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak += wveh;
                }
            }
        }

        private ValidationLogic _PasswordValidationLogic
        {
            get => __PasswordValidationLogic;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same swap as the authentication wrapper, for the password handler.
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> wveh = _PasswordValidationLogic_ValidateWeak;
                ValidationLogic TempvalidationLogic = __PasswordValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak -= wveh;
                }

                __PasswordValidationLogic = value;
                TempvalidationLogic = __PasswordValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak += wveh;
                }
            }
        }

        private ValidationLogic _ApiKeyValidationLogic
        {
            get => __ApiKeyValidationLogic;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same swap as the authentication wrapper, for the API key handler.
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> wveh = _ApiKeyValidationLogic_ValidateWeak;
                ValidationLogic TempvalidationLogic = __ApiKeyValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak -= wveh;
                }

                __ApiKeyValidationLogic = value;
                TempvalidationLogic = __ApiKeyValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak += wveh;
                }
            }
        }

        private ValidationLogic _TokenValidationLogic
        {
            get => __TokenValidationLogic;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same swap as the authentication wrapper, for the token handler.
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> wveh = _TokenValidationLogic_ValidateWeak;
                ValidationLogic TempvalidationLogic = __TokenValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak -= wveh;
                }

                __TokenValidationLogic = value;
                TempvalidationLogic = __TokenValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak += wveh;
                }
            }
        }

        private ValidationLogic _TenantIdValidationLogic
        {
            get => __TenantIdValidationLogic;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same swap as the authentication wrapper, for the tenant id handler.
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> wveh = _TenantIdValidationLogic_ValidateWeak;
                ValidationLogic TempvalidationLogic = __TenantIdValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak -= wveh;
                }

                __TenantIdValidationLogic = value;
                TempvalidationLogic = __TenantIdValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak += wveh;
                }
            }
        }

        private ValidationLogic _TenantNameValidationLogic
        {
            get => __TenantNameValidationLogic;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same swap as the authentication wrapper, for the tenant name handler.
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> wveh = _TenantNameValidationLogic_ValidateWeak;
                ValidationLogic TempvalidationLogic = __TenantNameValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak -= wveh;
                }

                __TenantNameValidationLogic = value;
                TempvalidationLogic = __TenantNameValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak += wveh;
                }
            }
        }

        private ValidationLogic _RegionValidationLogic
        {
            get => __RegionValidationLogic;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same swap as the authentication wrapper, for the region handler.
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> wveh = _RegionValidationLogic_ValidateWeak;
                ValidationLogic TempvalidationLogic = __RegionValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak -= wveh;
                }

                __RegionValidationLogic = value;
                TempvalidationLogic = __RegionValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak += wveh;
                }
            }
        }

        private ValidationLogic _ContainerNameValidationLogic
        {
            get => __ContainerNameValidationLogic;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same swap as the authentication wrapper, for the container name handler.
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> wveh = _ContainerNameValidationLogic_ValidateWeak;
                ValidationLogic TempvalidationLogic = __ContainerNameValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak -= wveh;
                }

                __ContainerNameValidationLogic = value;
                TempvalidationLogic = __ContainerNameValidationLogic;
                if (TempvalidationLogic is not null)
                {
                    TempvalidationLogic.ValidateWeak += wveh;
                }
            }
        }

        private void _AuthenticationValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                // Both a null selection and the None value are rejected. This logic comes first in
                // ValidationLogics, so its message takes precedence over every later field.
                if (SelectedAuthenticationType is null || SelectedAuthenticationType.Item == RackspaceProviderSecret.AuthenticationTypes.None)
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Select an authentication type.";
                }
            }
        }

        private void _UserNameValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                // The user name is required only for the methods that show the field, so it is
                // not checked for Token, where the field is collapsed.
                if (UserNameVisibility == Visibility.Visible && string.IsNullOrWhiteSpace(GetValue<string>(UserNameProperty)))
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason  = ResourceUI.General_InvalidUserName;
                }
            }
        }

        private void _PasswordValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                // Checked only for the user-name/password method; a value of spaces alone counts
                // as empty, matching GetState, which would trim it to an empty string.
                if (SelectedAuthenticationType.Item == RackspaceProviderSecret.AuthenticationTypes.UserNamePassword && string.IsNullOrWhiteSpace(GetValue<string>(PasswordProperty)))
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = ResourceUI.General_InvalidPassword;
                }
            }
        }

        private void _ApiKeyValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                // Required only for UserNameApiKey, the method InitializeUI selects by default, so
                // a fresh form with a user name but an empty key box fails here once validation is
                // on.
                if (SelectedAuthenticationType.Item == RackspaceProviderSecret.AuthenticationTypes.UserNameApiKey && string.IsNullOrWhiteSpace(GetValue<string>(ApiKeyProperty)))
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Enter an API key.";
                }
            }
        }

        private void _TokenValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                // Required only for the Token method; the user name check above skips Token, so
                // the token is the only credential this method needs.
                if (SelectedAuthenticationType.Item == RackspaceProviderSecret.AuthenticationTypes.Token && string.IsNullOrWhiteSpace(GetValue<string>(TokenProperty)))
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Enter a token.";
                }
            }
        }

        /// <summary>
        /// Attached like the other handlers, so the tenant name control takes part in both
        /// validation loops, yet this handler never sets a result.
        /// </summary>
        private void _TenantNameValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            // don't need to validate since it is optional
        }

        /// <summary>
        /// Same as the tenant name handler: it is present in ValidationLogics but never changes the
        /// result.
        /// </summary>
        private void _TenantIdValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            // don't need to validate since it is optional
        }

        private void _RegionValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                // Only a missing selection fails. The (Automatic) item with its empty code passes,
                // while a saved EndpointRegion that matches no code leaves SelectedRegion null and
                // fails here.
                if (SelectedRegion is null)
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Select a region where your data will be stored.";
                }
            }
        }

        private void _ContainerNameValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                // The name is checked only in existing-container mode; in new-container mode any
                // stored name is ignored.
                if (UseExistingContainerChecked)
                {
                    // The checks run in the order blank, length, slash, and only the first failure
                    // is reported, so a 300-character name containing '/' gets the length message.
                    // Length counts the characters of the untrimmed value: 256 passes and 257
                    // fails.
                    if (string.IsNullOrWhiteSpace(GetValue<string>(ContainerNameProperty)))
                    {
                        e.Result.IsValid = false;
                        e.Result.InvalidReason = "Enter a container name.";
                    }
                    else if (GetValue<string>(ContainerNameProperty).Length > 256)
                    {
                        e.Result.IsValid = false;
                        e.Result.InvalidReason = "Container name too long. It cannot exceed 256 characters.";
                    }
                    else if (GetValue<string>(ContainerNameProperty).Contains("/"))
                    {
                        e.Result.IsValid = false;
                        e.Result.InvalidReason = "Container name cannot contain '/'.";
                    }
                }
            }
        }

        /// <summary>
        /// Whole-form check: it calls Validate on each field's logic in ValidationLogics order,
        /// stops at the first that is not valid, and copies that logic's reason. For example, a
        /// blank user name and a blank container name in existing-container mode report only the
        /// user name message. Before InitializeUI the array is null and the result is left
        /// untouched.
        /// </summary>
        private void Me_ValidateWeak(object sender, ValidatedControlLogic<LoginProviderUI, object>.ValidateEventArgs e)
        {
            if (ValidationLogics is not null)
            {
                foreach (ValidationLogic validationLogic in ValidationLogics)
                {
                    // A null entry marks the form invalid without a reason and ends the loop
                    // before any later field is checked.
                    if (validationLogic is null)
                    {
                        e.Result.IsValid = false;
                        break;
                    }

                    validationLogic.Validate();
                    if (!validationLogic.IsValid)
                    {
                        e.Result.IsValid = false;
                        e.Result.InvalidReason = validationLogic.InvalidReason;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the per-field checks on without running them; results appear on the next OnChanged
        /// or whole-form validation.
        /// </summary>
        public void EnableValidation()
        {
            _ValidationEnabled = true;
        }

        /// <summary>
        /// After the base handling, this revalidates every field so each control's state follows
        /// the current values. Unlike Me_ValidateWeak, it does not stop at the first failure. The
        /// array is built in InitializeUI, so when validation is on, this loop expects that method
        /// to have run.
        /// </summary>
        protected override void OnChanged()
        {
            base.OnChanged();

            if (_ValidationEnabled)
            {
                foreach (ValidationLogic VlogicToValidate in ValidationLogics)
                {
                    if (VlogicToValidate is not null)
                    {
                        VlogicToValidate.Validate();
                    }
                }
            }
        }

        protected override void InitializeUI()
        {
            // Defaults: the first authentication item is UserNameApiKey and the first region is
            // (Automatic). Setting NewContainersChecked to true also clears
            // UseExistingContainerChecked, so the container name box starts collapsed.
            SelectedAuthenticationType = AuthenticationTypes.FirstOrDefault();
            SelectedRegion = Regions.FirstOrDefault();
            NewContainersChecked = true;

            // Setup Validation
            _AuthenticationValidationLogic = Control.ValidationAuthentication.Logic;
            // These assignments, and the authentication one above, go through the wrapper
            // properties, so each control's validation logic gets this class's matching handler
            // attached.
            _UserNameValidationLogic = Control.ValidationUserName.Logic;
            _PasswordValidationLogic = Control.ValidationPassword.Logic;
            _ApiKeyValidationLogic = Control.ValidationApiKey.Logic;
            _TokenValidationLogic = Control.ValidationToken.Logic;
            _TenantIdValidationLogic = Control.ValidationTenantId.Logic;
            _TenantNameValidationLogic = Control.ValidationTenantName.Logic;
            _RegionValidationLogic = Control.ValidationRegion.Logic;
            _ContainerNameValidationLogic = Control.ValidationContainerName.Logic;
            // The order here is the reporting order in Me_ValidateWeak: authentication, user name,
            // password, API key, token, tenant id, tenant name, region, container name.
            ValidationLogics = new[]
            {
                _AuthenticationValidationLogic,
                _UserNameValidationLogic,
                _PasswordValidationLogic,
                _ApiKeyValidationLogic,
                _TokenValidationLogic,
                _TenantIdValidationLogic,
                _TenantNameValidationLogic,
                _RegionValidationLogic,
                _ContainerNameValidationLogic

            };

            // Refreshes once after setup. Validation is normally still off at this point, so the
            // field checks run only if EnableValidation was called earlier.
            OnChanged();
        }

        /// <summary>
        /// Restores a saved configuration; any key that is missing or maps to an empty string
        /// leaves the current value unchanged. Password, API key, token and authentication type are
        /// not read here, so they keep whatever the form already holds.
        /// </summary>
        public void SetCredentialValues(IDictionary<string, string> Values)
        {
            if (Values.TryGetValue("UserName", out string UserName))
            {
                if (!string.IsNullOrEmpty(UserName))
                {
                    SetValue(UserNameProperty, UserName);
                }
            }

            if (Values.TryGetValue("TenantId", out string TenantId))
            {
                if (!string.IsNullOrEmpty(TenantId))
                {
                    SetValue(TenantIdProperty, TenantId);
                }
            }


            if (Values.TryGetValue("TenantName", out string TenantName))
            {
                if (!string.IsNullOrEmpty(TenantName))
                {
                    SetValue(TenantNameProperty, TenantName);
                }
            }

            if (Values.TryGetValue("EndpointRegion", out string EndpointRegion))
            {
                if (!string.IsNullOrEmpty(EndpointRegion))
                {
                    // The saved code is compared with == against each region code, an exact
                    // case-sensitive match: "LON" selects London (LON), while "lon" or an unknown
                    // code gives null, which the region check then rejects.
                    SelectedRegion = Regions.FirstOrDefault((R) => R.Item == EndpointRegion);
                }
            }

            if (Values.TryGetValue("ContainerName", out string ContainerName))
            {
                if (!string.IsNullOrEmpty(ContainerName))
                {
                    // A saved container name switches the form to existing-container mode before
                    // the name is stored, which also clears NewContainersChecked.
                    UseExistingContainerChecked = true;
                    SetValue(ContainerNameProperty, ContainerName);
                }
            }

            // Updates every field's validation state for the restored values when validation is
            // on.
            OnChanged();
        }

        /// <summary>
        /// Copies the form into a new state object inside the lock context from
        /// Main.Store.UsingLockContext, which is released when the using block ends. Strings are
        /// trimmed and nulls stay null, so " admin " becomes "admin". Every field is copied
        /// whatever the authentication method or container mode, so the caller decides which ones
        /// apply.
        /// </summary>
        public RackspaceCloudFilesLoginProviderState GetState()
        {
            var state = new RackspaceCloudFilesLoginProviderState();
            using (Main.Store.UsingLockContext())
            {
                state.AuthenticationType = SelectedAuthenticationType.Item;
                state.UserName = GetValue<string>(UserNameProperty)?.Trim();
                state.Password = GetValue<string>(PasswordProperty)?.Trim();
                state.ApiKey = GetValue<string>(ApiKeyProperty)?.Trim();
                state.Token = GetValue<string>(TokenProperty)?.Trim();
                state.TenantId = GetValue<string>(TenantIdProperty)?.Trim();
                state.TenantName = GetValue<string>(TenantNameProperty)?.Trim();
                state.ContainerName = GetValue<string>(ContainerNameProperty)?.Trim();
                // The (Automatic) region's empty code becomes null, so a state with no region
                // means automatic choice; any other code, such as "SYD", is passed through
                // unchanged.
                state.Region = SelectedRegion.Item != "" ? SelectedRegion.Item : null;
            }

            return state;
        }

        /// <summary>
        /// Plain data holder filled and returned by GetState; it has no logic of its own.
        /// </summary>
        public sealed class RackspaceCloudFilesLoginProviderState
        {
            public AuthenticationTypes AuthenticationType { get; set; }

            public string UserName { get; set; }

            public string Password { get; set; }

            public string ApiKey { get; set; }

            public string Token { get; set; }

            public string TenantId { get; set; }

            public string TenantName { get; set; }

            public string ContainerName { get; set; }

            /// <summary>
            /// Null when the (Automatic) region was selected, otherwise one of the codes from
            /// Regions.
            /// </summary>
            public string Region { get; set; }
        }
    }
}
