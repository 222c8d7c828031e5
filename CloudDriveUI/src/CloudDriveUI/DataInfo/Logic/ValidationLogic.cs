using App.Validation2;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// Logic of the Validation part. It has no rule of its own: the logic of the form that owns
	/// the field adds the rule through ValidateWeak, and the part shows the result.
	/// </summary>
	internal sealed class ValidationLogic : ValidatedControlLogic<UI.Parts.Validation, object>
	{
	}
}
