/*
 * Base for a user-facing action: subclasses supply a label, an enabled flag and the work, and
 * raise change notifications through OnChanged.
 */
using System.ComponentModel;

namespace CloudDriveUI.DataInfo.UserFeedback.Actions
{
    internal abstract class ActionBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public abstract bool IsEnabled { get; }

        public abstract string ActionName { get; }

        public abstract void PerformAction();

        /// <summary>
        /// An empty name, the default, signals that every property may have changed.
        /// </summary>
        protected void OnChanged(string propertyName = "")
        {
            PropertyChangedEventHandler propertyChangedEventHandler = PropertyChanged;
            propertyChangedEventHandler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
