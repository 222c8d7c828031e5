/*
 * Defines the shared colors and brushes used for drawing slices, free space and row highlights.
 * Field initializers build every value from a hex string or RGB bytes, and the static constructor
 * then freezes each brush. Code that uses them reads the static fields directly, and the first
 * access triggers this setup.
 */
using System.Windows.Media;

// This file provides static colors and brushes used to design CloudDriveUI's look.

namespace CloudDriveUI.Themes {
    internal static class StaticStyles {
        /// <summary>
        /// Static initializers run in textual order, so each Color must stay declared above the
        /// SolidColorBrush built from it, or the brush would get the default Color value instead.
        /// </summary>
        public static System.Windows.Media.Color FreeSpaceColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffffff");
        public static System.Windows.Media.Brush FreeSpaceBrush = new System.Windows.Media.SolidColorBrush(FreeSpaceColor);
        /// <summary>
        /// BrushConverter returns object, so the result is cast to Brush; a malformed string would
        /// throw during type initialization.
        /// </summary>
        public static System.Windows.Media.Brush FreeSpaceStrokeBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#c5c5c5");
        public static System.Windows.Media.Color CloudSliceColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#dde5ed");
        public static System.Windows.Media.Brush CloudSliceBrush = new System.Windows.Media.SolidColorBrush(CloudSliceColor);
        public static System.Windows.Media.Brush CloudSliceStrokeBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#c5c5c5");
        public static System.Windows.Media.Brush CloudUsedSliceBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#aebfd0");
        public static System.Windows.Media.Brush ReadMapSliceBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#26406b");
        public static System.Windows.Media.Brush WriteMapSliceBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#467dc9");
        public static System.Windows.Media.Brush PrefetchedSliceBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#10b58c");
        /// <summary>
        /// An eight-digit string is read as ARGB, so this is the prefetched color with alpha 0x80,
        /// about half opacity.
        /// </summary>
        public static System.Windows.Media.Brush PrefetchingSliceBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#8010b58c");
        public static System.Windows.Media.Brush PinnedSliceBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#45214c");
        /// <summary>
        /// FromRgb sets alpha to 255, so this color and InUseColor are fully opaque.
        /// </summary>
        public static System.Windows.Media.Color InvalidColor = System.Windows.Media.Color.FromRgb(255, 194, 194);
        public static System.Windows.Media.Brush InvalidBrush = new System.Windows.Media.SolidColorBrush(InvalidColor);
        public static System.Windows.Media.Color InUseColor = Color.FromRgb(238, 238, 181);
        public static System.Windows.Media.Brush InUseBrush = new System.Windows.Media.SolidColorBrush(InUseColor);
        /// <summary>
        /// Freezing makes the brushes unmodifiable, so they can be shared by many elements and used
        /// from threads other than the one that created them.
        /// </summary>
        static StaticStyles() {
            FreeSpaceBrush.Freeze();
            FreeSpaceStrokeBrush.Freeze();
            CloudSliceBrush.Freeze();
            CloudSliceStrokeBrush.Freeze();
            CloudUsedSliceBrush.Freeze();
            ReadMapSliceBrush.Freeze();
            WriteMapSliceBrush.Freeze();
            PrefetchedSliceBrush.Freeze();
            PrefetchingSliceBrush.Freeze();
            PinnedSliceBrush.Freeze();
            InvalidBrush.Freeze();
            InUseBrush.Freeze();
        }
    }
}
