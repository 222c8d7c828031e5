using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CloudDriveUI.UI.Controls
{
    /// <summary>
    /// This class represents a notification item.
    /// </summary>
    public sealed class NotificationItem : System.Windows.Controls.Control {
        /// <summary>
        /// The title property.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(NotificationItem), new PropertyMetadata("Title"));

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title {
            // A null value converts to an empty string, so bindings to Title never receive null
            // from this getter.
            get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToString(GetValue(TitleProperty)); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// The text property.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(NotificationItem), new PropertyMetadata("Text"));

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        public string Text {
            get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToString(GetValue(TextProperty)); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The time stamp property.
        /// </summary>
        public static readonly DependencyProperty TimeStampProperty =
            DependencyProperty.Register("TimeStamp", typeof(DateTime), typeof(NotificationItem),
                new FrameworkPropertyMetadata(DateTime.Now, TimeStamp_Changed));

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        public DateTime TimeStamp {
            // The metadata default is DateTime.Now taken once, when the type is initialized. Every
            // instance whose TimeStamp is never set shares that moment.
            get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToDate(GetValue(TimeStampProperty)); }
            set { SetValue(TimeStampProperty, value); }
        }

        /// <summary>
        /// Handles the <see cref="E:TimeStampChanged" /> event.
        /// </summary>
        /// <param name="s">Source.</param>
        /// <param name="e">Arguments.</param>
        private static void TimeStamp_Changed(object s, DependencyPropertyChangedEventArgs e) {
            ((NotificationItem)s).UpdateTimeStampAgo();
        }

        /// <summary>
        /// Updates the time stamp ago.
        /// </summary>
        private void UpdateTimeStampAgo() {
            // TimeStamp can change from a non-UI thread. Dependency properties may only be written
            // on the owning thread, so the work is re-queued and this call returns without doing
            // anything.
            if (Main.DispatcherQueue.NeedsMarshal()) {
                Main.DispatcherQueue.Enqueue(nameof(NotificationItem), new UpdateCallback(() =>
                    UpdateTimeStampAgo()), new object[0]);
                return;
            }

            // Both operands are in UTC, so a TimeStamp given in local time and one given in UTC
            // yield the same elapsed span. A TimeStamp later than the store time gives a negative
            // span.
            TimeSpan timeStampAgo = Main.Store.TimeUtc - TimeStamp.ToUniversalTime();
            // The resource format wraps the human-readable span, for example turning "5 minutes"
            // into a phrase such as "5 minutes ago".
            SetValue(TimeStampAgoPropertyKey, string.Format(My.Resources.ResourceUI.DateToAgoConverter_Format, CoveUtil.Str.ToHumanTimespan(timeStampAgo)));
            // Under one minute old the text is hidden, not collapsed, so the card layout does not
            // shift when the text appears. A negative span also counts as under one minute.
            if (timeStampAgo >= TimeSpan.FromMinutes(1)) {
                SetValue(TimeStampVisibilityProperty, Visibility.Visible);
            }
            else {
                // Hidden keeps the timestamp's space reserved in the layout.
                SetValue(TimeStampVisibilityProperty, Visibility.Hidden);
            }
        }

        /// <summary>
        /// The time stamp ago property key.
        /// </summary>
        private static readonly DependencyPropertyKey TimeStampAgoPropertyKey =
            DependencyProperty.RegisterReadOnly("TimeStampAgo", typeof(string), typeof(NotificationItem),
                new FrameworkPropertyMetadata(""));

        /// <summary>
        /// The time stamp ago property.
        /// </summary>
        public static readonly DependencyProperty TimeStampAgoProperty =
            TimeStampAgoPropertyKey.DependencyProperty;

        /// <summary>
        /// Gets the time stamp ago.
        /// </summary>
        /// <value>
        /// The time stamp ago.
        /// </value>
        public string TimeStampAgo {
            get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToString(GetValue(TimeStampAgoProperty)); }
        }

        /// <summary>
        /// The time stamp visibility property.
        /// </summary>
        public static readonly DependencyProperty TimeStampVisibilityProperty =
            DependencyProperty.Register("TimeStampVisibility", typeof(Visibility), typeof(NotificationItem), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Gets or sets the time stamp visibility.
        /// </summary>
        /// <value>
        /// The time stamp visibility.
        /// </value>
        public Visibility TimeStampVisibility {
            // Visibility is a byte-backed enum, so converting to a byte and casting back recovers
            // the stored value.
            get { return (Visibility)System.Convert.ToByte(GetValue(TimeStampVisibilityProperty)); }
            set { SetValue(TimeStampVisibilityProperty, value); }
        }

        /// <summary>
        /// The can dismiss property.
        /// </summary>
        public static readonly DependencyProperty CanDismissProperty =
            DependencyProperty.Register("CanDismiss", typeof(bool), typeof(NotificationItem), new PropertyMetadata(true));

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="NotificationItem"/> can dismiss.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this <see cref="NotificationItem"/> can dismiss; otherwise, <c>false</c>.
        /// </value>
        public bool CanDismiss {
            // The property is registered as bool with a default of true, so the conversion only
            // unboxes the value.
            get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToBoolean(GetValue(CanDismissProperty)); }
            set { SetValue(CanDismissProperty, value); }
        }

        /// <summary>
        /// The notification brush property.
        /// </summary>
        public static readonly DependencyProperty NotificationBrushProperty =
            DependencyProperty.Register("NotificationBrush", typeof(Brush), typeof(NotificationItem), new PropertyMetadata(Brushes.Red));

        /// <summary>
        /// Gets or sets the notification brush.
        /// </summary>
        /// <value>
        /// The notification brush.
        /// </value>
        public Brush NotificationBrush {
            get { return (Brush)GetValue(NotificationBrushProperty); }
            set { SetValue(NotificationBrushProperty, value); }
        }

        /// <summary>
        /// The severity property.
        /// </summary>
        public static readonly DependencyProperty SeverityProperty =
            DependencyProperty.Register("Severity", typeof(int), typeof(NotificationItem), new PropertyMetadata(0));

        /// <summary>
        /// Gets or sets the severity.
        /// </summary>
        /// <value>
        /// The severity.
        /// </value>
        public int Severity {
            get { return Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(GetValue(SeverityProperty)); }
            set { SetValue(SeverityProperty, value); }
        }

        /// <summary>
        /// The actions property.
        /// </summary>
        public static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register("Actions", typeof(IEnumerable<object>), typeof(NotificationItem), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the actions.
        /// </summary>
        /// <value>
        /// The actions.
        /// </value>
        public IEnumerable<object> Actions {
            get { return (IEnumerable<object>)GetValue(ActionsProperty); }
            set { SetValue(ActionsProperty, value); }
        }

        /// <summary>
        /// The dismiss event.
        /// </summary>
        public static readonly RoutedEvent DismissEvent = EventManager.RegisterRoutedEvent("Dismiss",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotificationItem));

        /// <summary>
        /// Occurs when the user dismissed the notification.
        /// </summary>
        public event RoutedEventHandler Dismiss {
            add { AddHandler(DismissEvent, value); }
            remove { RemoveHandler(DismissEvent, value); }
        }

        /// <summary>
        /// Occurs when the user dismissed the notification.
        /// </summary>
        private void raise_Dismiss(object sender, RoutedEventArgs e) {
            // The args already carry DismissEvent, so the sender parameter is unused. The event
            // bubbles up from this control to its ancestors.
            RaiseEvent(e);
        }

        private System.Windows.Controls.Button _ButtonDismiss;

        /// <summary>
        /// Gets or sets the dismiss button.
        /// </summary>
        private System.Windows.Controls.Button ButtonDismiss {
            get {
                return _ButtonDismiss;
            }
            set {
                // Delegates built from the same method and target compare equal, so removing a
                // freshly created handler still detaches the one added earlier.
                var handler = new RoutedEventHandler(ButtonDismiss_Click);
                // A template can be re-applied. Detaching the old button first ensures one click
                // never raises Dismiss twice.
                if (_ButtonDismiss != null) {
                    _ButtonDismiss.Click -= handler;
                }
                _ButtonDismiss = value;
                if (_ButtonDismiss != null) {
                    _ButtonDismiss.Click += handler;
                }
            }
        }

        /// <summary>
        /// The notification action click command.
        /// </summary>
        public static readonly RoutedCommand NotificationActionClickCommand = new RoutedCommand("NotificationActionClick", typeof(NotificationItem));

        /// <summary>
        /// Any data object that exposes a public instance PerformAction method is treated as an
        /// action. Anything else leaves the command disabled.
        /// </summary>
        private void OnCanExecuteNotificationActionClick(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = false;
            // Marked handled even when disabled, so the query stops here and does not bubble to
            // outer command bindings.
            e.Handled = true;

            // Only content elements, such as a Hyperlink inside text, are accepted as the source.
            // A plain Button or other FrameworkElement source leaves the command disabled.
            var content = e.OriginalSource as FrameworkContentElement;
            if (content != null) {
                if (content.DataContext != null) {
                    // We require that all actions have a PerformAction method.
                    if (content.DataContext.GetType().GetMethod("PerformAction", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public) != null) {
                        e.CanExecute = true;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same reflection test as the can-execute handler, so the two stay in step on
        /// what counts as an action.
        /// </summary>
        private void OnExecuteNotificationActionClick(object sender, ExecutedRoutedEventArgs e) {
            var content = e.OriginalSource as FrameworkContentElement;
            if (content != null) {
                if (content.DataContext != null) {
                    // We require that all actions have a PerformAction method.
                    var performActionMethod = content.DataContext.GetType().GetMethod("PerformAction", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
                    if (performActionMethod != null) {
                        // PerformAction is called with no arguments. An overload that takes
                        // parameters makes the lookup ambiguous and it throws, and any exception
                        // raised by the action surfaces wrapped by reflection.
                        performActionMethod.Invoke(content.DataContext, null);
                        // Handled only when an action actually ran, so an unmatched source is left
                        // for outer bindings.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the <see cref="NotificationItem"/> class.
        /// </summary>
        static NotificationItem() {
            // Makes the control look up a default style keyed on NotificationItem, and that style
            // is expected to supply the template holding PART_ButtonDismiss.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationItem),
                new FrameworkPropertyMetadata(typeof(NotificationItem)));
        }

        private System.Timers.Timer _UpdateTimer;

        /// <summary>
        /// Gets or sets the update timer.
        /// </summary>
        private System.Timers.Timer UpdateTimer {
            get {
                return _UpdateTimer;
            }
            set {
                // As with the dismiss button, a new delegate for the same method and target
                // removes the previous subscription.
                var handler = new System.Timers.ElapsedEventHandler(UpdateTimer_Elapsed);
                if (_UpdateTimer != null) {
                    _UpdateTimer.Elapsed -= handler;
                }
                _UpdateTimer = value;
                if (_UpdateTimer != null) {
                    _UpdateTimer.Elapsed += handler;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotificationItem"/> class.
        /// </summary>
        public NotificationItem() {
            // AutoReset is false, so each tick schedules the next one itself. This lets the
            // interval grow as the notification ages.
            UpdateTimer = new System.Timers.Timer();
            // The first refresh comes after one second. Until it runs, TimeStampAgo holds whatever
            // was last set, which is empty unless TimeStamp changed.
            UpdateTimer.Interval = TimeSpan.FromSeconds(1).TotalMilliseconds;
            UpdateTimer.AutoReset = false;
            UpdateTimer.Start();
            // The timer runs only while the card is loaded, so a removed card is not kept alive.
            Loaded += (s, e) => UpdateTimer.Start();
            Unloaded += (s, e) => UpdateTimer.Stop();

            // The binding is per instance, so commands raised from action links inside this card
            // reach only this card's handlers.
            var simpleBinding = new CommandBinding(NotificationActionClickCommand, OnExecuteNotificationActionClick, OnCanExecuteNotificationActionClick);
            CommandBindings.Add(simpleBinding);
        }

        /// <summary>
        /// Handles the Elapsed event of the UpdateTimer control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Timers.ElapsedEventArgs"/> instance containing the event data.</param>
        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the update is
            // re-queued onto the UI dispatcher before it touches dependency properties.
            if (Main.DispatcherQueue.NeedsMarshal()) {
                Main.DispatcherQueue.Enqueue(nameof(NotificationItem), new UpdateCallback(() =>
                    UpdateTimer_Elapsed(sender, e)), new object[0]);
                return;
            }

            // The finally block reschedules the timer even if formatting throws. Otherwise the
            // displayed age would stop updating for good.
            try {
                UpdateTimeStampAgo();
            }
            finally {
                // Schedule our next time update.
                if (DateTime.Now.ToUniversalTime() - TimeStamp.ToUniversalTime() < TimeSpan.FromMinutes(1)) {
                    // While under a minute old the text is hidden, but a one-second check makes it
                    // appear promptly once the minute mark passes.
                    UpdateTimer.Interval = TimeSpan.FromSeconds(1).TotalMilliseconds;
                    UpdateTimer.Start();
                }
                else if (DateTime.Now.ToUniversalTime() - TimeStamp.ToUniversalTime() < TimeSpan.FromHours(1)) {
                    // Between one minute and one hour, the displayed age changes at minute
                    // granularity, so one refresh per minute keeps it current.
                    UpdateTimer.Interval = TimeSpan.FromMinutes(1).TotalMilliseconds;
                    UpdateTimer.Start();
                }
                else {
                    // After one hour the refresh runs once an hour. For example, a notification
                    // shown as "2 hours" may still read that way for up to an hour longer.
                    UpdateTimer.Interval = TimeSpan.FromHours(1).TotalMilliseconds;
                    UpdateTimer.Start();
                }
            }
        }

        /// <summary>
        /// Applies the template.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // If the template has no PART_ButtonDismiss, or that part is not a FlatButton, the
            // button is set to null and no dismiss handler is attached.
            ButtonDismiss = GetTemplateChild("PART_ButtonDismiss") as FlatButton;
        }

        /// <summary>
        /// Handles the Click event of the ButtonDismiss control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonDismiss_Click(object sender, RoutedEventArgs e) {
            // The control itself raises Dismiss, so listeners see this NotificationItem as the
            // source and not the inner button.
            raise_Dismiss(this, new RoutedEventArgs(DismissEvent));
        }
    }
}
