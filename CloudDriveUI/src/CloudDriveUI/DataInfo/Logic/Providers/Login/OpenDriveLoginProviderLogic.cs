/*
 * Backs the OpenDrive login form the same way for user name and password: the control's two
 * validators get per-field handlers through swapping setters, stay inert until EnableValidation,
 * are rerun by OnChanged, and feed a form-level check that reports the first failure. GetState
 * copies the trimmed user name and password inside a store lock context.
 */
using System;
using System.Runtime.CompilerServices;
using CoveUtil;
using App.Validation2;
using CloudDriveUI.UI.Parts;
using CloudDriveUI.DataInfo.Logic;
using CloudDriveUI.UI.Providers;
using System.Diagnostics.CodeAnalysis;

namespace CloudDriveUI.DataInfo.Logic.Providers.Login
{
  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
  internal sealed partial class OpenDriveLoginProviderLogic : ValidatedControlLogic<UI.Providers.Login.OpenDrive.LoginProviderUI, object>
  {
    /// <summary>
    /// Property keys used by GetValue in the field handlers and in GetState.
    /// </summary>
    static OpenDriveLoginProviderLogic()
    {
      UserNameProperty = "UserName";
      PasswordProperty = "Password";
    }

    /// <summary>
    /// Validation starts disabled, so empty fields are not flagged until EnableValidation is
    /// called.
    /// </summary>
    public OpenDriveLoginProviderLogic()
    {
      ValidateWeak += Me_ValidateWeak;
      _ValidationEnabled = false;
    }

    /// <summary>
    /// The synchronized setter detaches the handler from the previous validator before attaching it
    /// to the new one, so only the current validator calls it.
    /// </summary>
    private ValidationLogic _UserNameValidationLogic
    {
      get
      {
        return __UserNameValidationLogic;
      }
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> handler = _UserNameValidationLogic_ValidateWeak;
        ValidationLogic temp = __UserNameValidationLogic;
        if (temp != null)
          temp.ValidateWeak -= handler;
        __UserNameValidationLogic = value;
        temp = __UserNameValidationLogic;
        if (temp != null)
          temp.ValidateWeak += handler;
      }
    }

    private ValidationLogic _PasswordValidationLogic
    {
      get
      {
        return __PasswordValidationLogic;
      }
      [MethodImpl(MethodImplOptions.Synchronized)] set
      {
        EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> handler = _PasswordValidationLogic_ValidateWeak;
        ValidationLogic temp = __PasswordValidationLogic;
        if (temp != null)
          temp.ValidateWeak -= handler;
        __PasswordValidationLogic = value;
        temp = __PasswordValidationLogic;
        if (temp != null)
          temp.ValidateWeak += handler;
      }
    }
    /// <summary>
    /// Marks invalid only when validation is on and the user name is null, empty or whitespace.
    /// </summary>
    private void _UserNameValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
    {
      if (!_ValidationEnabled)
        return;

      string userName = this.GetValue<string>(UserNameProperty);
      if (string.IsNullOrWhiteSpace(userName))
      {
        e.Result.IsValid = false;
        e.Result.InvalidReason = "Enter your OpenDrive user name.";
      }
    }
    /// <summary>
    /// The same whitespace rule for the password; "  " fails even though it is not empty.
    /// </summary>
    private void _PasswordValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
    {
      if (!_ValidationEnabled)
        return;

      string password = this.GetValue<string>(PasswordProperty);
      if (string.IsNullOrWhiteSpace(password))
      {
        e.Result.IsValid = false;
        e.Result.InvalidReason = "Enter your OpenDrive password.";
      }
    }

    /// <summary>
    /// The user name is checked before the password, so with both empty only the user name message
    /// shows; a null child fails without a reason, and break ends the check since nothing follows
    /// the loop.
    /// </summary>
    private void Me_ValidateWeak(object sender, ValidatedControlLogic<UI.Providers.Login.OpenDrive.LoginProviderUI, object>.ValidateEventArgs e)
    {
      if (ValidationLogics == null)
      {
        return;
      }

      foreach (ValidationLogic childLogic in ValidationLogics)
      {
        if (childLogic == null)
        {
          e.Result.IsValid = false;
          break;
        }

        childLogic.Validate();
        if (!childLogic.IsValid)
        {
          e.Result.IsValid = false;
          e.Result.InvalidReason = childLogic.InvalidReason;
          break;
        }
      }
    }
    /// <summary>
    /// Only sets the flag; messages update on the next OnChanged, and `new` means base-typed
    /// callers do not reach it.
    /// </summary>
    public new void EnableValidation()
    {
      _ValidationEnabled = true;
    }

    /// <summary>
    /// Each non-null child is revalidated after the base handling once validation is on.
    /// </summary>
    protected override void OnChanged()
    {
      base.OnChanged();

      if (_ValidationEnabled)
      {
        foreach (ValidationLogic childLogic in ValidationLogics)
        {
          if (childLogic != null)
          {
            childLogic.Validate();
          }
        }
      }
    }

    /// <summary>
    /// The closing OnChanged refreshes validation after the handlers are wired and the array is
    /// set.
    /// </summary>
    protected override void InitializeUI()
    {
      _UserNameValidationLogic = Control.ValidationUserName.Logic;
      _PasswordValidationLogic = Control.ValidationPassword.Logic;

      ValidationLogics = new ValidationLogic[] 
      { 
        _UserNameValidationLogic, 
        _PasswordValidationLogic 
      };

      OnChanged();
    }


    /// <summary>
    /// The password is trimmed as well, so " pw " is returned as "pw".
    /// </summary>
    public OpenDriveLoginProviderState GetState()
    {
      var providerState = new OpenDriveLoginProviderState();
      using (Main.Store.UsingLockContext(null, null))
      {
        providerState.UserName = this.GetValue<string>(UserNameProperty).Trim();
        providerState.Password = this.GetValue<string>(PasswordProperty).Trim();
      }
      return providerState;
    }

    public sealed partial class OpenDriveLoginProviderState
    {}
  }
}
