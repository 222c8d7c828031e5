using App.Validation2;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// Logic of the SizeSelector part. It mirrors the part's Sizes and SelectedSize, so each
	/// pick validates again; the rules come from the form logic through ValidateWeak.
	/// </summary>
	internal sealed class SizePickerLogic : ValidatedControlLogic<UI.Parts.SizeSelector, object>
	{
	}
}
