using App.Validation2;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// Logic of the TextPasswordBox part. It mirrors the part's properties (Password, its
	/// confirmation, IsPasswordVisible...) as values that a form logic can read.
	/// </summary>
	internal sealed class TextPasswordBoxLogic : DynamicLogic
	{
	}
}
