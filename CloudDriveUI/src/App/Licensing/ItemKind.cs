namespace App.Licensing
{
	/// <summary>
	/// What an activation record of a licence request holds. The numbers are sent to the licence
	/// server, so they must not change.
	/// </summary>
	internal enum ItemKind
	{
		BaseCloudId = 0,
		Date = 1,
		BaseBoardSerial = 2,
		TransientID = 3,
		CustomRegData = 5,
		SerialNumber = 6,
	}
}
