/*
 * Runs the login form for an S3-style storage connection, which targets either Amazon S3 with a
 * region picker or a third-party endpoint given by service URL, authentication region and service
 * name. All field values live in a property store, read and written with GetValue and SetValue
 * under string keys. InitializeUI selects the first region, checks Amazon S3 and attaches the
 * control's seven per-field validation logics. Checks stay inert until EnableValidation; after
 * that, each OnChanged re-runs every field check, and the form's own ValidateWeak reports the
 * first failure. SetCredentialValues loads saved values into the form, and GetState reads them
 * back trimmed while holding the store's lock context.
 */
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using Amazon;
using App.Validation2;
using CoveUtil.DataInfo;
using CloudDriveUI.UI.Parts;
using CloudDriveUI.UI.Providers.Login.AmazonS3;
using CloudDriveUI.DataInfo.Logic.Providers.Login;
using System;

namespace CloudDriveUI.DataInfo.Logic.Providers.Login
{
    /// <summary>
    /// Form logic whose overall validity comes from Me_ValidateWeak, which folds together the
    /// per-field validation logics wired up in InitializeUI.
    /// </summary>
    sealed class AmazonS3LoginProviderLogic : ValidatedControlLogic<LoginProviderUI, object>
    {
        /// <summary>
        /// Validation starts off so that field handlers leave results untouched and OnChanged skips
        /// re-validation until EnableValidation is called.
        /// </summary>
        public AmazonS3LoginProviderLogic()
        {
            ValidateWeak += Me_ValidateWeak;
            _ValidationEnabled = false;
        }

        /// <summary>
        /// Keys for values that have no typed property here; the validators, SetCredentialValues
        /// and GetState use them directly against the store.
        /// </summary>
        private static readonly string UserNameProperty = "UserName";
        private static readonly string AccessKeyProperty = "AccessKey";
        private static readonly string SecretAccessKeyProperty = "SecretAccessKey";

        /// <summary>
        /// Gates every field check and the re-validation in OnChanged; only EnableValidation sets
        /// it, and nothing here clears it again.
        /// </summary>
        private bool _ValidationEnabled;
        /// <summary>
        /// Null until InitializeUI fills it. Its order decides which message Me_ValidateWeak shows:
        /// user name, access key, secret key, region, service URL, service name, authentication
        /// region.
        /// </summary>
        private ValidationLogic[] ValidationLogics;

        /// <summary>
        /// Backing fields, assigned only through the underscore-prefixed properties below so that
        /// the ValidateWeak handlers follow whichever logic is current.
        /// </summary>
        private ValidationLogic __UserNameValidationLogic;
        private ValidationLogic __AccessKeyValidationLogic;
        private ValidationLogic __SecretAccessKeyValidationLogic;
        private ValidationLogic __RegionValidationLogic;
        private ValidationLogic __ServiceUrlValidationLogic;
        private ValidationLogic __ServiceNameValidationLogic;
        private ValidationLogic __AuthenticationRegionValidationLogic;

        private static readonly string UseAmazonS3CheckedProperty = "UseAmazonS3Checked";
        /// <summary>
        /// Setting true first clears Use3rdPartyChecked, so the pair acts like radio buttons.
        /// Setting false leaves the other flag alone, so both can end up false, and then both
        /// visibility groups collapse.
        /// </summary>
        public bool UseAmazonS3Checked
        {
            get
            {
                return this.GetValue<bool>(UseAmazonS3CheckedProperty);
            }

            set
            {
                if (value)
                {
                    // Uncheck the other radio button.
                    this.SetValue<bool>(Use3rdPartyCheckedProperty, false);
                }

                this.SetValue<bool>(UseAmazonS3CheckedProperty, value);
            }
        }

        private static readonly string Use3rdPartyCheckedProperty = "Use3rdPartyChecked";
        /// <summary>
        /// Mirror of UseAmazonS3Checked: setting true clears the Amazon S3 flag before storing this
        /// one.
        /// </summary>
        public bool Use3rdPartyChecked
        {
            get
            {
                return this.GetValue<bool>(Use3rdPartyCheckedProperty);
            }

            set
            {
                if (value)
                {
                    // Uncheck the other radio button.
                    this.SetValue<bool>(UseAmazonS3CheckedProperty, false);
                }

                this.SetValue<bool>(Use3rdPartyCheckedProperty, value);
            }
        }

        private static readonly string RegionsProperty = "Regions";
        /// <summary>
        /// Built lazily, so each enumeration yields new items: a leading "(Automatic)" entry
        /// wrapping a null endpoint, then one entry per known region, labelled with its display
        /// name.
        /// </summary>
        public IEnumerable<DisplayDataItem<RegionEndpoint>> Regions
        {
            get
            {
                // Putting the null entry first makes the FirstOrDefault in InitializeUI select
                // automatic region choice by default.
                yield return new DisplayDataItem<RegionEndpoint>(null, (EP2) => "(Automatic)");
                foreach (RegionEndpoint EP in RegionEndpoint.EnumerableAllRegions)
                    yield return new DisplayDataItem<RegionEndpoint>(EP, (EP2) => EP2.DisplayName);
            }
        }

        private static readonly string SelectedRegionProperty = "SelectedRegion";
        public DisplayDataItem<RegionEndpoint> SelectedRegion
        {
            get
            {
                return this.GetValue<DisplayDataItem<RegionEndpoint>>(SelectedRegionProperty);
            }

            set
            {
                // Writes only when the value differs by object.Equals, so assigning the current
                // selection again leaves the store untouched.
                if (!object.Equals(this.SelectedRegion, value))
                {
                    this.SetValue<DisplayDataItem<RegionEndpoint>>(SelectedRegionProperty, value);
                }
            }
        }

        /// <summary>
        /// Depends only on UseAmazonS3Checked, so the region picker hides as soon as the
        /// third-party option is chosen.
        /// </summary>
        public System.Windows.Visibility RegionVisibility
        {
            get
            {
                if (UseAmazonS3Checked)
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Only the key is declared alongside; the visibility below reads Use3rdPartyChecked, not
        /// the URL value.
        /// </summary>
        private static readonly string ServiceUrlProperty = "ServiceUrl";
        public Visibility ServiceUrlVisibility
        {
            get
            {
                if (Use3rdPartyChecked)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        private static readonly string ServiceNameProperty = "ServiceName";
        public Visibility ServiceNameVisibility
        {
            get
            {
                if (Use3rdPartyChecked)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        private static readonly string AuthenticationRegionProperty = "AuthenticationRegion";
        public Visibility AuthenticationRegionVisibility
        {
            get
            {
                if (Use3rdPartyChecked)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Swapping the logic detaches the handler from the old instance before attaching it to the
        /// new one, so reassigning the same instance still leaves exactly one subscription and
        /// assigning null just detaches. Synchronized locks on this instance, so concurrent swaps
        /// cannot interleave.
        /// </summary>
        private ValidationLogic _UserNameValidationLogic
        {
            get
            {
                return __UserNameValidationLogic;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> Handler = _UserNameValidationLogic_ValidateWeak;
                var x = __UserNameValidationLogic;
                if (x != null)
                    x.ValidateWeak -= Handler;
                __UserNameValidationLogic = value;
                x = __UserNameValidationLogic;
                if (x != null)
                    x.ValidateWeak += Handler;
            }
        }

        private ValidationLogic _AccessKeyValidationLogic
        {
            get
            {
                return __AccessKeyValidationLogic;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> Handler = _AccessKeyValidationLogic_ValidateWeak;
                var x = __AccessKeyValidationLogic;
                if (x != null)
                    x.ValidateWeak -= Handler;
                __AccessKeyValidationLogic = value;
                x = __AccessKeyValidationLogic;
                if (x != null)
                    x.ValidateWeak += Handler;
            }
        }

        private ValidationLogic _SecretAccessKeyValidationLogic
        {
            get
            {
                return __SecretAccessKeyValidationLogic;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> Handler = _SecretAccessKeyValidationLogic_ValidateWeak;
                var x = __SecretAccessKeyValidationLogic;
                if (x != null)
                    x.ValidateWeak -= Handler;
                __SecretAccessKeyValidationLogic = value;
                x = __SecretAccessKeyValidationLogic;
                if (x != null)
                    x.ValidateWeak += Handler;
            }
        }

        private ValidationLogic _RegionValidationLogic
        {
            get
            {
                return __RegionValidationLogic;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> Handler = _RegionValidationLogic_ValidateWeak;
                var x = __RegionValidationLogic;
                if (x != null)
                    x.ValidateWeak -= Handler;
                __RegionValidationLogic = value;
                x = __RegionValidationLogic;
                if (x != null)
                    x.ValidateWeak += Handler;
            }
        }

        private ValidationLogic _ServiceUrlValidationLogic
        {
            get
            {
                return __ServiceUrlValidationLogic;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> Handler = _ServiceUrlValidationLogic_ValidateWeak;
                var x = __ServiceUrlValidationLogic;
                if (x != null)
                    x.ValidateWeak -= Handler;
                __ServiceUrlValidationLogic = value;
                x = __ServiceUrlValidationLogic;
                if (x != null)
                    x.ValidateWeak += Handler;
            }
        }

        private ValidationLogic _ServiceNameValidationLogic
        {
            get
            {
                return __ServiceNameValidationLogic;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> Handler = _ServiceNameValidationLogic_ValidateWeak;
                var x = __ServiceNameValidationLogic;
                if (x != null)
                    x.ValidateWeak -= Handler;
                __ServiceNameValidationLogic = value;
                x = __ServiceNameValidationLogic;
                if (x != null)
                    x.ValidateWeak += Handler;
            }
        }

        private ValidationLogic _AuthenticationRegionValidationLogic
        {
            get
            {
                return __AuthenticationRegionValidationLogic;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> Handler = _AuthenticationRegionValidationLogic_ValidateWeak;
                var x = __AuthenticationRegionValidationLogic;
                if (x != null)
                    x.ValidateWeak -= Handler;
                __AuthenticationRegionValidationLogic = value;
                x = __AuthenticationRegionValidationLogic;
                if (x != null)
                    x.ValidateWeak += Handler;
            }
        }

        /// <summary>
        /// Whitespace-only input counts as empty, so "   " fails just like a missing value.
        /// </summary>
        private void _UserNameValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                if (string.IsNullOrWhiteSpace(this.GetValue<string>(UserNameProperty)))
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Enter a connection name.";
                }
            }
        }

        /// <summary>
        /// Skipped for third-party endpoints. Choosing "(Automatic)" passes, because its wrapper is
        /// non-null even though its endpoint is null; only a null SelectedRegion fails, as after an
        /// unmatched lookup in SetCredentialValues.
        /// </summary>
        private void _RegionValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                if (!Use3rdPartyChecked && this.SelectedRegion == null)
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Select a region where your data will be stored.";
                }
            }
        }

        /// <summary>
        /// Same whitespace rule as the user name check.
        /// </summary>
        private void _AccessKeyValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                if (string.IsNullOrWhiteSpace(this.GetValue<string>(AccessKeyProperty)))
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Specify an access key.";
                }
            }
        }

        private void _SecretAccessKeyValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                if (string.IsNullOrWhiteSpace(this.GetValue<string>(SecretAccessKeyProperty)))
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Specify a secret access key.";
                }
            }
        }

        /// <summary>
        /// Runs whenever Amazon S3 is not checked, which includes the case where neither option is
        /// checked.
        /// </summary>
        private void _ServiceUrlValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
            if (_ValidationEnabled)
            {
                if (!UseAmazonS3Checked)
                {
                    if (string.IsNullOrWhiteSpace(this.GetValue<string>(ServiceUrlProperty)))
                    {
                        e.Result.IsValid = false;
                        e.Result.InvalidReason = "Specify a third party service URL (e.g. https://amazon-s3-alternative.com).";
                    }
                    else
                    {
                        Uri uri = null;
                        if (!Uri.TryCreate(this.GetValue<string>(ServiceUrlProperty).Trim(), UriKind.Absolute, out uri))
                        {

                            e.Result.IsValid = false;
                            e.Result.InvalidReason = "Invalid URL format.";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// No rule applies, so this field always passes, although its logic still sits in
        /// ValidationLogics.
        /// </summary>
        private void _ServiceNameValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
        }

        /// <summary>
        /// Likewise empty: the authentication region is optional.
        /// </summary>
        private void _AuthenticationRegionValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
        {
        }

        /// <summary>
        /// Before InitializeUI, with ValidationLogics null, the result is left as it came in. A
        /// null entry marks the form invalid without a reason. Otherwise each logic is validated in
        /// array order and the first failure's reason is copied. The loop stops there, so later
        /// logics are not re-validated on that pass.
        /// </summary>
        private void Me_ValidateWeak(object sender, ValidateEventArgs e)
        {
            if (ValidationLogics != null)
            {
                foreach (var VL in ValidationLogics)
                {
                    if (VL == null)
                    {
                        e.Result.IsValid = false;
                        break;
                    }
                    else
                    {
                        VL.Validate();
                        if (!VL.IsValid)
                        {
                            e.Result.IsValid = false;
                            e.Result.InvalidReason = VL.InvalidReason;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only flips the flag. Errors appear on the next OnChanged or validation pass, not
        /// immediately.
        /// </summary>
        public void EnableValidation()
        {
            this._ValidationEnabled = true;
        }

        /// <summary>
        /// Unlike Me_ValidateWeak, this pass validates every non-null logic without stopping early,
        /// so each field's indicator refreshes after any change. Null entries are skipped here
        /// rather than treated as failures.
        /// </summary>
        protected override void OnChanged()
        {
            base.OnChanged();
            if (_ValidationEnabled)
            {
                if (ValidationLogics != null)
                {
                    foreach (var VL in ValidationLogics)
                    {
                        if (VL != null)
                            VL.Validate();
                    }
                }
            }
        }

        /// <summary>
        /// The region and option are set before the logics are attached. ValidationLogics is built
        /// only after all seven assignments, so it holds the attached instances, and its order puts
        /// service name before authentication region. The final OnChanged re-validates only if
        /// validation was already enabled.
        /// </summary>
        protected override void InitializeUI()
        {
            SelectedRegion = (from R in Regions
                              select R).FirstOrDefault();
            UseAmazonS3Checked = true;
            _UserNameValidationLogic = Control.ValidationUserName.Logic;
            _AccessKeyValidationLogic = Control.ValidationAccessKey.Logic;
            _SecretAccessKeyValidationLogic = Control.ValidationSecretAccessKey.Logic;
            _RegionValidationLogic = Control.ValidationRegion.Logic;
            _ServiceUrlValidationLogic = Control.ValidationServiceUrl.Logic;
            _AuthenticationRegionValidationLogic = Control.ValidationAuthenticationRegion.Logic;
            _ServiceNameValidationLogic = Control.ValidationServiceName.Logic;
            ValidationLogics = new ValidationLogic[] { _UserNameValidationLogic, _AccessKeyValidationLogic, _SecretAccessKeyValidationLogic, _RegionValidationLogic, _ServiceUrlValidationLogic, _ServiceNameValidationLogic, _AuthenticationRegionValidationLogic };
            OnChanged();
        }

        /// <summary>
        /// Values must not be null. Missing keys and empty strings leave the current form values as
        /// they are, and access keys are not loaded here. A non-empty "CustomServiceUrl" selects
        /// the third-party mode; anything else selects Amazon S3.
        /// </summary>
        public void SetCredentialValues(IDictionary<string, string> Values)
        {
            string Value = null;
            if (Values.TryGetValue("UserName", out Value))
            {
                if (!string.IsNullOrEmpty(Value))
                {
                    this.SetValue<string>(UserNameProperty, Value);
                }
            }

            if (Values.TryGetValue("CustomServiceUrl", out Value) && !string.IsNullOrEmpty(Value))
            {
                Use3rdPartyChecked = true;
                this.SetValue<string>(ServiceUrlProperty, Value);

                if (Values.TryGetValue("AuthenticationRegionName", out Value))
                {
                    if (!string.IsNullOrEmpty(Value))
                    {
                        this.SetValue<string>(AuthenticationRegionProperty, Value);
                    }
                }

                if (Values.TryGetValue("AuthenticationServiceName", out Value))
                {
                    if (!string.IsNullOrEmpty(Value))
                    {
                        this.SetValue<string>(ServiceNameProperty, Value);
                    }
                }
            }
            else
            {
                UseAmazonS3Checked = true;
                // Without this key the earlier region selection, normally "(Automatic)", is kept.
                if (Values.TryGetValue("RegionEndpointSystemName", out Value))
                {
                    if (!string.IsNullOrEmpty(Value))
                    {
                        // string.Equals is an exact, case-sensitive comparison against SystemName.
                        // A name with no match makes SelectedRegion null, which the region check
                        // then rejects once validation is on.
                        SelectedRegion = (from R in Regions
                                          where R.Item != null && string.Equals(R.Item.SystemName, Value)
                                          select R).FirstOrDefault();
                    }
                }
            }

            // Refreshes the field validators so that the loaded values are checked straight away
            // if validation is enabled.
            OnChanged();
        }

        /// <summary>
        /// Plain data snapshot of the form. GetState fills only the fields of the selected mode and
        /// leaves the others null.
        /// </summary>
        public sealed class AmazonS3LoginProviderState
        {
            public string UserName;
            public string AccessKey;
            public string SecretAccessKey;
            public string RegionSystemName;
            public string ServiceUrl;
            public string AuthenticationRegionName;
            public string AuthenticationServiceName;

            public AmazonS3LoginProviderState()
            {
            }
        }

        /// <summary>
        /// All reads happen inside the lock context taken from Main.Store, which the using block
        /// releases even if a read throws.
        /// </summary>
        public AmazonS3LoginProviderState GetState()
        {
            AmazonS3LoginProviderState State = new AmazonS3LoginProviderState();
            using (var LockContext = global::CloudDriveUI.Main.Store.UsingLockContext())
            {
                // The null-conditional keeps an unset user name as null instead of trimming it.
                State.UserName = this.GetValue<string>(UserNameProperty)?.Trim();
                State.AccessKey = this.GetValue<string>(AccessKeyProperty).Trim();
                State.SecretAccessKey = this.GetValue<string>(SecretAccessKeyProperty).Trim();
                // Any state other than Amazon S3 being checked, including neither option, is
                // returned as a third-party connection.
                if (UseAmazonS3Checked)
                {
                    // Amazon S3
                    State.RegionSystemName = (SelectedRegion.Item != null) ? SelectedRegion.Item.SystemName : null;
                }
                else
                {
                    // "3rd party Amazon S3".
                    State.ServiceUrl = this.GetValue<string>(ServiceUrlProperty).Trim();
                    // Optional settings stay null when unset, rather than becoming empty strings.
                    State.AuthenticationRegionName = this.GetValue<string>(AuthenticationRegionProperty)?.Trim();
                    State.AuthenticationServiceName = this.GetValue<string>(ServiceNameProperty)?.Trim();
                }
            }
            return State;
        }
    }
}
