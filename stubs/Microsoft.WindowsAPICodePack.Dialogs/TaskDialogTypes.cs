// Stand-in for the Windows API Code Pack task dialogs (not served): the enums, buttons, progress bar
// and event arguments of TaskDialog.
using System;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum TaskDialogStandardIcon
    {
        None,
        Information,
        Warning,
        Error,
    }

    /// <summary>
    /// Each button gives the TaskDialogResult of the same value.
    /// </summary>
    [Flags]
    public enum TaskDialogStandardButtons
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Close = 32,
    }

    public enum TaskDialogResult
    {
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Retry = 16,
        Close = 32,
    }

    public enum TaskDialogStartupLocation
    {
        CenterScreen,
        CenterOwner,
    }

    /// <summary>
    /// Hide: the details start folded away; ExpandContent: they start shown below the text.
    /// </summary>
    public enum TaskDialogExpandedDetailsLocation
    {
        Hide,
        ExpandContent,
    }

    public enum TaskDialogProgressBarState
    {
        Normal,
        Marquee,
    }

    /// <summary>
    /// A button of the dialog's own. A click raises Click; the dialog stays open until a handler
    /// closes it.
    /// </summary>
    public sealed class TaskDialogButton
    {
        public TaskDialogButton(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; }
        public string Text { get; }
        public bool Default { get; set; }
        public event EventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public sealed class TaskDialogProgressBar
    {
        public TaskDialogProgressBar(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public TaskDialogProgressBarState State { get; set; }
    }

    public sealed class TaskDialogHyperlinkClickedEventArgs : EventArgs
    {
        public TaskDialogHyperlinkClickedEventArgs(string linkText)
        {
            LinkText = linkText;
        }

        /// <summary>
        /// The HREF of the clicked link.
        /// </summary>
        public string LinkText { get; }
    }
}
