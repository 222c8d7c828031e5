/*
 * Adds a logo image and a display name to the AppInfo settings. The logo has only a getter, while
 * the display name can be read and written without checks.
 */
using System.Drawing;

namespace App.Licensing
{
    internal class ImageAppInfo : AppInfo
    {
        private Image _logo;
        private string _displayName;

        public ImageAppInfo()
        {
        }

        public Image GetLogo()
        {
            Image ret = _logo;
            return ret;
        }

        public string GetDisplayName()
        {
            string ret = _displayName;
            return ret;
        }

        public void SetDisplayName(string value)
        {
            _displayName = value;
        }
    }
}
