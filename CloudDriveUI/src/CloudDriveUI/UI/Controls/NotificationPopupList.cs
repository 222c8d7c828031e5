/*
 * Shows a count badge for a list of notification items, plus a popup that lists them, built from
 * named template parts. After the template is applied, each part is stored through a property
 * whose setter moves the event handler from the old part to the new one. Every change to Items or
 * ItemsSource reruns UpdateItems, which rewrites the read-only badge properties and a summary with
 * one row per severity. Checking the toggle opens the popup. Closing the popup unchecks the toggle
 * and sets PopupClosing until PopupClosedDelay runs. The dismiss button raises the bubbling
 * DismissAll event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.VisualBasic.CompilerServices;
using CoveUtil.Actions;
using CloudDriveUI.UI.Model;

namespace CloudDriveUI.UI.Controls
{
    public sealed class NotificationPopupList : ItemsControl
    {
        /// <summary>
        /// Bubbling routed event raised when the dismiss-all button is clicked, so ancestors of the
        /// control can handle it; nothing in this class clears Items itself.
        /// </summary>
        public static readonly RoutedEvent DismissAllEvent;

        public event RoutedEventHandler DismissAll
        {
            add
            {
                base.AddHandler(DismissAllEvent, value);
            }
            remove
            {
                base.RemoveHandler(DismissAllEvent, value);
            }
        }

        /// <summary>
        /// The sender argument is ignored because the routed args carry their own source, which
        /// RaiseEvent fills in with this control when it is unset.
        /// </summary>
        private void raise_DismissAll(object sender, System.Windows.RoutedEventArgs e)
        {
            base.RaiseEvent(e);
        }

        static NotificationPopupList()
        {
            // The static fields declared at the end of the class have no initializers and are all
            // assigned here. Each read-only property's public DependencyProperty is taken from its
            // key right after the key is registered, so the key can stay private.
            DismissAllEvent = EventManager.RegisterRoutedEvent("DismissAll", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotificationPopupList));
            ButtonContentProperty = DependencyProperty.Register("ButtonContent", typeof(object), typeof(NotificationPopupList), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None));
            TagVisibilityPropertyKey = DependencyProperty.RegisterReadOnly("TagVisibility", typeof(Visibility), typeof(NotificationPopupList), new PropertyMetadata(Visibility.Collapsed));
            TagVisibilityProperty = TagVisibilityPropertyKey.DependencyProperty;
            TagBrushPropertyKey = DependencyProperty.RegisterReadOnly("TagBrush", typeof(Brush), typeof(NotificationPopupList), new PropertyMetadata(Brushes.Red));
            TagBrushProperty = TagBrushPropertyKey.DependencyProperty;
            // The badge text defaults to "0" and the badge starts Collapsed, so nothing shows
            // until UpdateItems finds items.
            TagTextPropertyKey = DependencyProperty.RegisterReadOnly("TagText", typeof(string), typeof(NotificationPopupList), new PropertyMetadata("0"));
            TagTextProperty = TagTextPropertyKey.DependencyProperty;
            IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(NotificationPopupList), new PropertyMetadata(false));
            IsEmptyPropertyKey = DependencyProperty.RegisterReadOnly("IsEmpty", typeof(bool), typeof(NotificationPopupList), new PropertyMetadata(true));
            IsEmptyProperty = IsEmptyPropertyKey.DependencyProperty;
            PopupPlacementProperty = DependencyProperty.Register("PopupPlacement", typeof(PlacementMode), typeof(NotificationPopupList), new PropertyMetadata(PlacementMode.Bottom));
            // Makes the control look up its default style, and with it the template holding the
            // PART_ elements, by this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NotificationPopupList), new FrameworkPropertyMetadata(typeof(NotificationPopupList)));
        }

        public NotificationPopupList()
        {
        }

        [System.Runtime.CompilerServices.AccessedThroughProperty("ButtonOpen")]
        private FlatToggleButton _ButtonOpen;

        [System.Runtime.CompilerServices.AccessedThroughProperty("PopupItems")]
        private Popup _PopupItems;

        private ItemsControl Summary;

        [System.Runtime.CompilerServices.AccessedThroughProperty("ButtonDismissAll")]
        private FlatButton _ButtonDismissAll;

        /// <summary>
        /// Set from the moment the popup closes until PopupClosedDelay runs its callback; while it
        /// is set, checking ButtonOpen is undone instead of opening the popup.
        /// </summary>
        private bool PopupClosing;
        /// <summary>
        /// One instance serves every close of the popup; each close passes it the callback that
        /// clears PopupClosing.
        /// </summary>
        private DelayedAction PopupClosedDelay = new DelayedAction(250, 250);
        public bool IsOpen
        {
            get
            {
                return Conversions.ToBoolean(this.GetValue(IsOpenProperty));
            }
            set
            {
                this.SetValue(IsOpenProperty, value);
            }
        }

        public bool IsEmpty
        {
            get
            {
                return Conversions.ToBoolean(this.GetValue(IsEmptyProperty));
            }
        }

        public PlacementMode PopupPlacement
        {
            get
            {
                return (PlacementMode)Conversions.ToInteger(this.GetValue(PopupPlacementProperty));
            }
            set
            {
                this.SetValue(PopupPlacementProperty, value);
            }
        }

        private FlatToggleButton ButtonOpen
        {
            get
            {
                return this._ButtonOpen;
            }
            // Synchronized locks on this instance during the swap. The delegate built here
            // compares equal to the one added earlier because it has the same target and method.
            // So the -= really removes the old subscription, and re-applying the template never
            // leaves two handlers on one button.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                RoutedEventHandler handler = new RoutedEventHandler(ButtonOpen_Checked);
                FlatToggleButton buttonOpen = this._ButtonOpen;
                if (buttonOpen != null)
                {
                    buttonOpen.Checked -= handler;
                }
                this._ButtonOpen = value;
                buttonOpen = this._ButtonOpen;
                if (buttonOpen != null)
                {
                    buttonOpen.Checked += handler;
                }
            }
        }

        private Popup PopupItems
        {
            get
            {
                return this._PopupItems;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same swap as ButtonOpen: Closed is detached from the old popup before it is
                // attached to the new one, and a null part is simply left unsubscribed.
                EventHandler handler = new EventHandler(PopupItems_Closed);
                Popup popupItems = this._PopupItems;
                if (popupItems != null)
                {
                    popupItems.Closed -= handler;
                }
                this._PopupItems = value;
                popupItems = this._PopupItems;
                if (popupItems != null)
                {
                    popupItems.Closed += handler;
                }
            }
        }

        private FlatButton ButtonDismissAll
        {
            get
            {
                return this._ButtonDismissAll;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same detach-then-attach pattern for the Click handler of the dismiss-all button.
                RoutedEventHandler handler = new RoutedEventHandler(ButtonDismissAll_Click);
                FlatButton buttonDismissAll = this._ButtonDismissAll;
                if (buttonDismissAll != null)
                {
                    buttonDismissAll.Click -= handler;
                }
                this._ButtonDismissAll = value;
                buttonDismissAll = this._ButtonDismissAll;
                if (buttonDismissAll != null)
                {
                    buttonDismissAll.Click += handler;
                }
            }
        }

        public object ButtonContent
        {
            get
            {
                return this.GetValue(ButtonContentProperty);
            }
            set
            {
                this.SetValue(ButtonContentProperty, value);
            }
        }

        public Visibility TagVisibility
        {
            get
            {
                return (Visibility)Conversions.ToByte(this.GetValue(TagVisibilityProperty));
            }
        }

        public Brush TagBrush
        {
            get
            {
                return (Brush)this.GetValue(TagBrushProperty);
            }
        }

        public string TagText
        {
            get
            {
                return Conversions.ToString(this.GetValue(TagTextProperty));
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // GetTemplateChild followed by as yields null when a part is missing or has another
            // type; the property setters accept null and then subscribe nothing.
            this.ButtonOpen = this.GetTemplateChild("PART_ButtonOpen") as FlatToggleButton;
            this.PopupItems = this.GetTemplateChild("PART_PopupItems") as Popup;
            // Summary needs no handler, so it is a plain field; UpdateItems checks it for null
            // because items can change before any template is applied.
            this.Summary = this.GetTemplateChild("PART_Summary") as ItemsControl;
            this.ButtonDismissAll = this.GetTemplateChild("PART_ButtonDismissAll") as FlatButton;
        }

        private void ButtonOpen_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // A Checked event that arrives while PopupClosing is set is reverted at once, so the
            // popup cannot reopen during the delay window that follows a close.
            if (this.PopupClosing == false)
            {
                this.PopupItems.IsOpen = true;
            }
            else
            {
                this.ButtonOpen.IsChecked = new bool?(false);
            }
        }

        private void PopupItems_Closed(object sender, EventArgs e)
        {
            this.PopupClosing = true;
            // Keeps the toggle in step with the popup however the popup was closed, not only when
            // the close came through the button.
            this.ButtonOpen.IsChecked = new bool?(false);
            // The callback is scheduled after the flag is set, so the flag clears only when the
            // delay object runs it.
            this.PopupClosedDelay.CallSoon(delegate()
            {
                this.PopupClosing = false;
            });
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // Both collection hooks funnel into UpdateItems, so the badge is rebuilt whether the
            // whole source is swapped or only its contents change.
            this.UpdateItems();
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            this.UpdateItems();
        }

        private void UpdateItems()
        {
            // This is a lazy query that is enumerated again by each use below. Items.Count counts
            // every item, while the brush and the summary use only NotificationItem entries, so
            // other item types raise the count but never appear in the summary.
            IEnumerable<Model.NotificationItem> notifications = base.Items.OfType<Model.NotificationItem>();
            if (base.Items.Count > 0)
            {
                this.SetValue(TagVisibilityPropertyKey, Visibility.Visible);
                // Formatted with the current culture's group separator: for example, 1234 items
                // gives "1,234" under en-US, and 5 items gives "5".
                this.SetValue(TagTextPropertyKey, base.Items.Count.ToString("#,0"));
                this.SetValue(IsEmptyPropertyKey, false);
            }
            else
            {
                // On an empty list only visibility and IsEmpty change; TagText and TagBrush keep
                // their previous values while hidden.
                this.SetValue(TagVisibilityPropertyKey, Visibility.Collapsed);
                this.SetValue(IsEmptyPropertyKey, true);
            }
            // The highest Severity wins. OrderByDescending is stable, so among equal severities
            // the earliest item in Items supplies the brush. With no NotificationItem at all, the
            // brush is left unchanged.
            Model.NotificationItem mostSevere = notifications.OrderByDescending((Model.NotificationItem NI) => NI.Severity).FirstOrDefault<Model.NotificationItem>();
            if (mostSevere != null)
            {
                this.SetValue(TagBrushPropertyKey, mostSevere.NotificationBrush);
            }
            if (this.Summary != null)
            {
                // Builds one summary row per severity, highest first, each holding the first
                // item's brush and the group's count. For example, items with severities A, B, A
                // where A ranks above B yield two rows: A with "2", then B with "1". A new query
                // is assigned on every update, so the summary never holds a stale projection.
                this.Summary.ItemsSource = from NIG in notifications.GroupBy((Model.NotificationItem NI) => NI.Severity)
                orderby NIG.Key descending
                select new
                {
                    Brush = NIG.First<Model.NotificationItem>().NotificationBrush,
                    Text = NIG.Count<Model.NotificationItem>().ToString("#,0")
                };
            }
        }

        private void ButtonDismissAll_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The new args are tied to DismissAllEvent, so the event routes under that identity
            // with this control as its source.
            this.raise_DismissAll(this, new RoutedEventArgs(DismissAllEvent));
        }

        public static readonly DependencyProperty ButtonContentProperty;

        /// <summary>
        /// These keys are private, so only this class can set TagVisibility, TagBrush, TagText and
        /// IsEmpty; the matching public properties are for reading and binding.
        /// </summary>
        private static readonly DependencyPropertyKey TagVisibilityPropertyKey;

        public static readonly DependencyProperty TagVisibilityProperty;

        private static readonly DependencyPropertyKey TagBrushPropertyKey;

        public static readonly DependencyProperty TagBrushProperty;

        private static readonly DependencyPropertyKey TagTextPropertyKey;

        public static readonly DependencyProperty TagTextProperty;

        /// <summary>
        /// IsOpen is a plain read/write property; the code here opens PopupItems directly and
        /// neither reads nor writes IsOpen.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty;

        private static readonly DependencyPropertyKey IsEmptyPropertyKey;

        public static readonly DependencyProperty IsEmptyProperty;

        public static readonly DependencyProperty PopupPlacementProperty;
    }
}
