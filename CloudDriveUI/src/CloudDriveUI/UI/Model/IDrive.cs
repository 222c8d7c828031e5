using System;

namespace CloudDriveUI.UI.Model
{
    /// <summary>
    /// An entry of the drive selection bar: a cloud drive, or the "new drive" entry.
    /// </summary>
    public interface IDrive
    {
        /// <summary>
        /// Id remembered as the last selected drive.
        /// </summary>
        Guid? Uid { get; }

        /// <summary>
        /// Set by the bar on the selected entry only.
        /// </summary>
        bool IsSelected { get; set; }

        /// <summary>
        /// Whether the bar may select this entry by itself when it appears.
        /// </summary>
        bool IsAutoSelectable { get; }

        /// <summary>
        /// The newest auto-selectable entry is selected when the count grows.
        /// </summary>
        DateTime AutoSelectTimestamp { get; }

        /// <summary>
        /// Title shown for the selected entry.
        /// </summary>
        string Title { get; }
    }
}
