namespace App.Licensing2
{
	/// <summary>
	/// Fixed numbers of the licensing records and of the signed envelope around them.
	/// </summary>
	internal static class LicenseDefaults
	{
		/// <summary>
		/// First four bytes of every signed envelope; Decode rejects anything else.
		/// </summary>
		public static readonly int FormatMarker = 1;

		/// <summary>
		/// Version written into new licence documents. From 2 on a document carries MinimumVersion.
		/// </summary>
		public static readonly int DocumentVersion = 2;

		public static readonly int VersionHighest = 1;

		public static readonly int DataFormatVersion = 1;

		public static readonly int DefaultLicenseType = 0;

		public static readonly int DefaultSeatCount = 1;
	}
}
