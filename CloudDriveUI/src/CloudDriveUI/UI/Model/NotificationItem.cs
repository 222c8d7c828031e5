using System;
using System.Collections.Generic;
using System.Windows.Media;

using CloudDriveUI.DataInfo.UserFeedback.Actions;

namespace CloudDriveUI.UI.Model
{
    /// <summary>
    /// Notification item.
    /// </summary>
    internal sealed class NotificationItem
    {
        private string _Title;
        /// <summary>
        /// Title.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        private string _Text;
        /// <summary>
        /// Text.
        /// </summary>
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        private DateTime _TimeStamp;
        /// <summary>
        /// Timestamp.
        /// </summary>
        public DateTime TimeStamp
        {
            get { return _TimeStamp; }
            set { _TimeStamp = value; }
        }

        private TimeSpan _Age;
        /// <summary>
        /// Age of the notification.
        /// </summary>
        public TimeSpan Age
        {
            // Age is stored independently of TimeStamp; nothing here derives one from the other,
            // so whoever sets one must keep the other in step.
            get { return _Age; }
            set { _Age = value; }
        }

        /// <summary>
        /// Notifications are not dismissable unless the creator opts in.
        /// </summary>
        private bool _CanDismiss = false;
        /// <summary>
        /// Whether this notification can be dismissed by the user.
        /// </summary>
        public bool CanDismiss
        {
            get { return _CanDismiss; }
            set { _CanDismiss = value; }
        }

        private Brush _NotificationBrush;
        /// <summary>
        /// Brush associated with the notification.
        /// </summary>
        public Brush NotificationBrush
        {
            get { return _NotificationBrush; }
            set { _NotificationBrush = value; }
        }
        /// <summary>
        /// Severity levels.
        /// </summary>
        public enum Severities
        {
            Background = 1,
            Low,
            Normal,
            High,
            Urgent,
            Critical,
        }

        private Severities _Severity;
        /// <summary>
        /// Severity of the notification.
        /// </summary>
        public Severities Severity
        {
            // Severities starts at 1, so an unset Severity reads as 0, which matches no named
            // member.
            get { return _Severity; }
            set { _Severity = value; }
        }

        private object _Tag;
        /// <summary>
        /// Tag object, attached by the logic.
        /// </summary>
        public object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        private IEnumerable<ActionBase> _Actions;
        /// <summary>
        /// Actions for the notification.
        /// </summary>
        public IEnumerable<ActionBase> Actions
        {
            // May be null when no actions were assigned; callers should handle that as well as an
            // empty sequence.
            get { return _Actions; }
            set { _Actions = value; }
        }
    }
}
