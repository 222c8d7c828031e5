// Stand-in for the maker's CoveUtil library: colours between two colours (for WPF brushes).
using System.Windows.Media;

namespace CoveUtil
{
    public static class ColorInterpolator
    {
        /// <summary>The colour at ratio (0 gives from, 1 gives to) on the straight line between them.</summary>
        public static Color InterpolateBetween(Color from, Color to, double ratio)
        {
            ratio = ratio < 0 ? 0 : ratio > 1 ? 1 : ratio;
            return Color.FromArgb(Mix(from.A, to.A, ratio), Mix(from.R, to.R, ratio), Mix(from.G, to.G, ratio), Mix(from.B, to.B, ratio));
        }

        private static byte Mix(byte from, byte to, double ratio)
        {
            return (byte)System.Math.Round(from + (to - from) * ratio);
        }
    }
}
