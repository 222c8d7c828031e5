using App.Validation2;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// Logic of the HintedTextBox part. It mirrors the part's properties (Text, Hint, IsReadOnly,
	/// IsNumeric) as values that a form logic can read.
	/// </summary>
	internal sealed class HintTextBoxLogic : DynamicLogic
	{
	}
}
