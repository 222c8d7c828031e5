using System.Drawing;

namespace Resources
{
	/// <summary>
	/// The licence windows' images. The images themselves are not in the repository, so each is a
	/// blank placeholder of the size its picture box or panel shows.
	/// </summary>
	internal static class ImageResources
	{
		public static Image GetWindowHeaderBackImage()
		{
			return new Bitmap(884, 108);
		}

		public static Image GetWindowSeparatorImage()
		{
			return new Bitmap(400, 2);
		}

		public static Image GetOkImage()
		{
			return new Bitmap(32, 32);
		}

		public static Image GetNetworkingKeysImage()
		{
			return new Bitmap(64, 64);
		}
	}
}
