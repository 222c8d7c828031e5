/*
 * Backs the Azure Storage login form with two field validators, one for the storage name and one
 * for the access key, both taken from the UI control in InitializeUI. Their property setters move
 * the field handlers from any previous validator onto the new one. Field checks stay inert until
 * EnableValidation sets the flag. After that, OnChanged reruns each child, and the form-level
 * check reports the first child that fails. GetState reads both trimmed values inside a store lock
 * context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using CoveUtil;
using App.Validation2;

using CloudDriveUI.UI.Providers;
using CloudDriveUI.UI.Parts;
using CloudDriveUI.DataInfo.Logic;
using Microsoft.VisualBasic.CompilerServices;


namespace CloudDriveUI.DataInfo.Logic.Providers.Login
{
  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
  internal sealed partial class MicrosoftAzureStorageLoginProviderLogic : ValidatedControlLogic<UI.Providers.Login.MicrosoftAzureStorage.LoginProviderUI, object>
  {
    /// <summary>
    /// The setter is synchronized and detaches the name handler from the old validator before
    /// attaching it to the new one, so a replaced validator no longer calls it and a reassigned one
    /// does not get it twice; assigning null only detaches.
    /// </summary>
    private ValidationLogic _NameValidationLogic
    {
      get
      {
        return this.__NameValidationLogic;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      set
      {
        EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs> handler = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._NameValidationLogic_ValidateWeak);
        ValidationLogic logic = this.__NameValidationLogic;
        if (logic != null)
        {
          logic.ValidateWeak -= handler;
        }
        this.__NameValidationLogic = value;
        logic = this.__NameValidationLogic;
        if (logic != null)
        {
          logic.ValidateWeak += handler;
        }
      }
    }

    /// <summary>
    /// Same detach-then-attach swap as the name property, for the access key handler.
    /// </summary>
    private ValidationLogic _AccessKeyValidationLogic
    {
      get
      {
        return this.__AccessKeyValidationLogic;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      set
      {
        EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs> handler = new EventHandler<ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs>(this._AccessKeyValidationLogic_ValidateWeak);
        ValidationLogic logic = this.__AccessKeyValidationLogic;
        if (logic != null)
        {
          logic.ValidateWeak -= handler;
        }
        this.__AccessKeyValidationLogic = value;
        logic = this.__AccessKeyValidationLogic;
        if (logic != null)
        {
          logic.ValidateWeak += handler;
        }
      }
    }

    /// <summary>
    /// Keys for GetValue and SetValue; the name is stored under "UserName", the same key
    /// SetCredentialValues looks up in its dictionary.
    /// </summary>
    static MicrosoftAzureStorageLoginProviderLogic()
    {
      NameProperty = "UserName";
      AccessKeyProperty = "AccessKey";
    }

    /// <summary>
    /// Starts with validation off, so the field handlers leave results valid until EnableValidation
    /// is called.
    /// </summary>
    public MicrosoftAzureStorageLoginProviderLogic()
    {
      this.ValidateWeak += new EventHandler<ValidateEventArgs>(this.Me_ValidateWeak);
      this._ValidationEnabled = false;
    }

    /// <summary>
    /// Fails only when validation is on and the name is null, empty or whitespace; for example "
    /// " fails, while " acct " passes because nothing is trimmed here.
    /// </summary>
    private void _NameValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
    {
      if (this._ValidationEnabled)
      {
        string text = this.GetValue<string>(NameProperty);
        if (string.IsNullOrWhiteSpace(text))
        {
          e.Result.IsValid = false;
          e.Result.InvalidReason = "Enter the Azure Storage name.";
        }
      }
    }

    private void _AccessKeyValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
    {
      if (this._ValidationEnabled)
      {
        string text = this.GetValue<string>(AccessKeyProperty);
        if (string.IsNullOrWhiteSpace(text))
        {
          e.Result.IsValid = false;
          e.Result.InvalidReason = "Enter the Azure Storage access key.";
        }
      }
    }

    /// <summary>
    /// Walks the children in array order and stops at the first problem: a null slot fails with no
    /// reason set, and a failing child's reason is copied. With both fields empty, only the name
    /// message is reported, because it comes first; a null array leaves the result untouched.
    /// </summary>
    private void Me_ValidateWeak(object sender, ValidatedControlLogic<UI.Providers.Login.MicrosoftAzureStorage.LoginProviderUI, object>.ValidateEventArgs e)
    {
      if (this.ValidationLogics != null)
      {
        ValidationLogic[] validationLogics = this.ValidationLogics;
        for (int index = 0; index < validationLogics.Length; index = checked(index + 1))
        {
          ValidationLogic validationLogic = validationLogics[index];
          if (validationLogic == null)
          {
            e.Result.IsValid = false;
            return;
          }
          validationLogic.Validate();
          if (!validationLogic.IsValid)
          {
            e.Result.IsValid = false;
            e.Result.InvalidReason = validationLogic.InvalidReason;
            return;
          }
        }
      }
    }


    /// <summary>
    /// Only sets the flag and runs no validation itself, so messages appear on the next OnChanged;
    /// being `new`, it is not reached through a base-typed reference.
    /// </summary>
    public new void EnableValidation()
    {
      this._ValidationEnabled = true;
    }

    /// <summary>
    /// After the base handling, reruns every non-null child so the field messages follow each edit;
    /// ValidationLogics is filled in InitializeUI before that method calls here.
    /// </summary>
    protected override void OnChanged()
    {
      base.OnChanged();
      if (this._ValidationEnabled)
      {
        ValidationLogic[] validationLogics = this.ValidationLogics;
        for (int i = 0; i < validationLogics.Length; i = checked(i + 1))
        {
          ValidationLogic validationLogic = validationLogics[i];
          if (validationLogic != null)
          {
            validationLogic.Validate();
          }
        }
      }
    }

    /// <summary>
    /// Assigning through the properties hooks the field handlers, and the array order decides which
    /// failure Me_ValidateWeak reports first; the closing OnChanged refreshes the state once the
    /// wiring is done.
    /// </summary>
    protected override void InitializeUI()
    {
      this._NameValidationLogic = Control.ValidationName.Logic;
      this._AccessKeyValidationLogic = Control.ValidationAccessKey.Logic;
      this.ValidationLogics = new ValidationLogic[]
      {
        this._NameValidationLogic,
        this._AccessKeyValidationLogic
      };
      this.OnChanged();
    }


    /// <summary>
    /// Only a present, non-empty "UserName" entry replaces the name; a missing or empty entry keeps
    /// the current value, and the access key is never read from Values. OnChanged then revalidates.
    /// </summary>
    public void SetCredentialValues(IDictionary<string, string> Values)
    {
      string text = null;
      if (Values.TryGetValue("UserName", out text) && Operators.CompareString(text, "", false) != 0)
      {
        this.SetValue<string>(NameProperty, text);
      }
      this.OnChanged();
    }


    /// <summary>
    /// Both values are read within one lock context and trimmed, so " acct " is stored as "acct".
    /// </summary>
    public MicrosoftAzureStorageLoginProviderLogic.MicrosoftAzureStorageProviderState GetState()
    {
      MicrosoftAzureStorageLoginProviderLogic.MicrosoftAzureStorageProviderState microsoftAzureStorageProviderState = new MicrosoftAzureStorageLoginProviderLogic.MicrosoftAzureStorageProviderState();
      using (Main.Store.UsingLockContext(null, null))
      {
        microsoftAzureStorageProviderState.Name = this.GetValue<string>(NameProperty).Trim();
        microsoftAzureStorageProviderState.AccessKey = this.GetValue<string>(AccessKeyProperty).Trim();
      }
      return microsoftAzureStorageProviderState;
    }

    public sealed partial class MicrosoftAzureStorageProviderState
    {

    }
  }
}
