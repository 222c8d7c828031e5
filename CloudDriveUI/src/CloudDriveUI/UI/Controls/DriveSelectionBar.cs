/*
 * Shows one drive from a drive list as the content of a templated WPF control, and lets the user
 * step through the list with buttons or pick a drive from a context menu. Every change of
 * selection, whether from code, a binding or a click, goes through the SelectedDrive dependency
 * property. Its callback recomputes _selectedIndex, stores the drive's Uid, sets each drive's
 * IsSelected flag, shows the drive and raises SelectedDriveChanged. When Drives is replaced, or
 * its observable collection changes, DrivesChanged picks a new selection, and OnApplyTemplate
 * wires up the template parts.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using CloudDriveUI.UI.Model;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI.Controls
{
    public sealed class DriveSelectionBar : ContentControl
    {
        /// <summary>
        /// Defaults to true. When a list change leaves no auto-selected drive, this lets
        /// DrivesChanged reselect the drive whose Uid matches the last stored one.
        /// </summary>
        public static readonly DependencyProperty MaintainDriveSelectionProperty =
            DependencyProperty.Register("MaintainDriveSelection",
                typeof(bool), typeof(DriveSelectionBar),
                new PropertyMetadata(true));
        public bool MaintainDriveSelection
        {
            get
            {
                return Conversions.ToBoolean(GetValue(MaintainDriveSelectionProperty));
            }
            set
            {
                SetValue(MaintainDriveSelectionProperty, value);
            }
        }
        /// <summary>
        /// Defaults to false. When true, a list that has grown past LastDrivesCount selects its
        /// newest auto-selectable drive.
        /// </summary>
        public static readonly DependencyProperty AutoSelectNewDrivesProperty =
            DependencyProperty.Register("AutoSelectNewDrives",
                typeof(bool), typeof(DriveSelectionBar),
                new PropertyMetadata(false));
        public bool AutoSelectNewDrives
        {
            get
            {
                return Conversions.ToBoolean(GetValue(AutoSelectNewDrivesProperty));
            }
            set
            {
                SetValue(AutoSelectNewDrivesProperty, value);
            }
        }
        /// <summary>
        /// Position of SelectedDrive in Drives, or -1 when nothing is selected or the drive is not
        /// in the list. Only SelectedDrive_Changed and the fallback branch of DrivesChanged write
        /// it.
        /// </summary>
        private int _selectedIndex;
        private Guid LastSelectedDriveIdValue;
        /// <summary>
        /// The setter also writes Settings.Main.Item, which the constructor reads back, so a new
        /// instance starts from the value an earlier one stored.
        /// </summary>
        private Guid LastSelectedDriveId
        {
            get
            {
                return LastSelectedDriveIdValue;
            }
            set
            {
                LastSelectedDriveIdValue = value;
                Settings.Main.Item.LastSelectedDriveUid = value;
            }
        }
        private int LastDrivesCountValue;
        /// <summary>
        /// The drive count at the end of the last DrivesChanged. Comparing against it is how a
        /// grown list is detected, and it is mirrored into Settings.Main.Item like the last Uid.
        /// </summary>
        public int LastDrivesCount
        {
            get
            {
                return LastDrivesCountValue;
            }
            set
            {
                LastDrivesCountValue = value;
                Settings.Main.Item.LastDrivesCount = value;
            }
        }
        public static readonly DependencyProperty SelectedDriveProperty =
            DependencyProperty.Register("SelectedDrive",
                typeof(IDrive), typeof(DriveSelectionBar),
                new FrameworkPropertyMetadata(default(IDrive), FrameworkPropertyMetadataOptions.AffectsRender, SelectedDrive_Changed));
        public IDrive SelectedDrive
        {
            get
            {
                return (IDrive)(GetValue(SelectedDriveProperty));
            }
            set
            {
                SetValue(SelectedDriveProperty, value);
            }
        }
        /// <summary>
        /// WPF calls this only when the value really changes, so assigning the drive that is
        /// already selected does nothing here.
        /// </summary>
        public static void SelectedDrive_Changed(object s, DependencyPropertyChangedEventArgs e)
        {
            var DriveBar = (DriveSelectionBar)s;
            var D = e.NewValue as IDrive;
            // A selection may come before Drives is assigned, or Drives may be set to null.
            var Drives = DriveBar.Drives;
            if (Drives is null)
                Drives = new IDrive[] { };
            if (e.NewValue is null)
            {
                DriveBar._selectedIndex = -1;
            }
            else
            {
                // Array.IndexOf gives -1 when the new drive is not in Drives, which leaves the
                // back and forward buttons with no position to step from.
                DriveBar._selectedIndex = Array.IndexOf(Drives.ToArray(), e.NewValue);
            }

            // Clearing the selection keeps the old Uid, so a later DrivesChanged can still restore
            // that drive by id.
            if (D is object)
            {
                DriveBar.LastSelectedDriveId = D.Uid ?? Guid.Empty;
            }

            // Compares references, so exactly the drive object that is selected gets true and
            // every other drive in the list gets false.
            foreach (IDrive dDrive in Drives)
            {
                if (!ReferenceEquals(dDrive, D))
                    dDrive.IsSelected = false;
                else
                    dDrive.IsSelected = true;
            }

            // The selected drive itself becomes the control's content, so the template's presenter
            // displays it.
            DriveBar.Content = e.NewValue;
            // Raised after the index, flags and content are updated, so handlers see a consistent
            // state.
            DriveBar.SelectedDriveChangedEvent?.DynamicInvoke(new object[] { s, e });
        }
        public delegate void SelectedDriveChangedEventHandler(object s,
            DependencyPropertyChangedEventArgs e);
        private SelectedDriveChangedEventHandler SelectedDriveChangedEvent;
        public event SelectedDriveChangedEventHandler SelectedDriveChanged
        {
            add
            {
                // Lock-free add: the loop reads the field, combines the handlers and swaps the
                // result in only if no other thread changed the field in between. Otherwise it
                // retries with the newer value.
                SelectedDriveChangedEventHandler _oldHandler, _handler = SelectedDriveChangedEvent;
                do
                {
                    _oldHandler = _handler;
                    SelectedDriveChangedEventHandler _combinedHandler = (SelectedDriveChangedEventHandler)Delegate.Combine(_oldHandler, value);
                    _handler = System.Threading.Interlocked.CompareExchange(ref SelectedDriveChangedEvent, _combinedHandler, _oldHandler);
                }
                while (!ReferenceEquals(_handler, _oldHandler));
            }

            remove
            {
                // Same compare-exchange retry loop as add, but it removes the handler.
                SelectedDriveChangedEventHandler _oldHandler, _handler = SelectedDriveChangedEvent;
                do
                {
                    _oldHandler = _handler;
                    SelectedDriveChangedEventHandler _removedHandler = (SelectedDriveChangedEventHandler)Delegate.Remove(_oldHandler, value);
                    _handler = System.Threading.Interlocked.CompareExchange(ref SelectedDriveChangedEvent, _removedHandler, _oldHandler);
                }
                while (!ReferenceEquals(_handler, _oldHandler));
            }
        }
        public static readonly DependencyProperty SelectedDriveTitleProperty =
            DependencyProperty.Register("SelectedDriveTitle",
                typeof(string), typeof(DriveSelectionBar),
                new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.AffectsRender));
        public string SelectedDriveTitle
        {
            get
            {
                return Conversions.ToString(GetValue(SelectedDriveTitleProperty));
            }
            set
            {
                SetValue(SelectedDriveTitleProperty, value);
            }
        }
        /// <summary>
        /// Any IEnumerable of drives is accepted. Only one that also implements
        /// INotifyCollectionChanged is watched for item changes.
        /// </summary>
        public static readonly DependencyProperty DrivesProperty =
            DependencyProperty.Register("Drives",
                typeof(IEnumerable<IDrive>), typeof(DriveSelectionBar),
                new FrameworkPropertyMetadata(default(object), FrameworkPropertyMetadataOptions.None, Drives_Changed));
        public IEnumerable<IDrive> Drives
        {
            get
            {
                return (IEnumerable<IDrive>)(GetValue(DrivesProperty));
            }
            set
            {
                SetValue(DrivesProperty, value);
            }
        }
        private INotifyCollectionChanged __DrivesCollection;
        private INotifyCollectionChanged _DrivesCollection
        {
            get
            {
                return __DrivesCollection;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Handlers built from the same method and target compare equal, so this new
                // delegate can unsubscribe the one added for the previous collection.
                var eventHandler = new NotifyCollectionChangedEventHandler(_DrivesCollection_CollectionChanged);
                if (__DrivesCollection != null)
                {
                    __DrivesCollection.CollectionChanged -= eventHandler;
                }

                __DrivesCollection = value;
                if (__DrivesCollection != null)
                {
                    __DrivesCollection.CollectionChanged += eventHandler;
                }
            }
        }
        /// <summary>
        /// A new list that is not observable sets the tracked collection to null, which still
        /// unsubscribes from the previous collection.
        /// </summary>
        public static void Drives_Changed(object s, DependencyPropertyChangedEventArgs e)
        {
            var DriveBar = (DriveSelectionBar)s;
            var D = (IEnumerable<IDrive>)e.NewValue;
            if (D is null)
                D = new IDrive[] { };
            DriveBar._DrivesCollection = e.NewValue as INotifyCollectionChanged;
            DriveBar.DrivesChanged(D);
        }
        /// <summary>
        /// Reads the Drives property again rather than the sender, so the callback works on the
        /// same enumerable the control holds.
        /// </summary>
        private void _DrivesCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DrivesChanged(Drives);
        }
        /// <summary>
        /// Picks a selection in order of priority: auto-select a new drive, then the drive with the
        /// last stored Uid, then the drive at the old position, then the first drive. Each
        /// assignment to SelectedDrive runs SelectedDrive_Changed, which updates _selectedIndex and
        /// the stored Uid.
        /// </summary>
        private void DrivesChanged(IEnumerable<IDrive> Drives)
        {
            if (Drives is null)
                Drives = new IDrive[] { };
            bool _selected = false;
            // Auto-select a new drive
            if (AutoSelectNewDrives == true && Drives.Count() > LastDrivesCount)
            {
                // The auto-selectable drive with the latest AutoSelectTimestamp. For example, with
                // 2 drives last time and 3 now, the newest such drive wins; if none is
                // auto-selectable this assigns null and the later steps choose.
                SelectedDrive = Drives
                    .Where(D => D.IsAutoSelectable)
                    .OrderByDescending(D => D.AutoSelectTimestamp)
                    .FirstOrDefault();
                if (SelectedDrive != null)
                {
                    _selected = true;
                }
            }

            if (_selected == false && MaintainDriveSelection == true)
            {
                // An empty Guid means no drive has been remembered, so matching by Uid is skipped.
                if (LastSelectedDriveId != default)
                {
                    var _match = Drives.Where(D => D.Uid == LastSelectedDriveId).FirstOrDefault();
                    if (_match != null)
                    {
                        SelectedDrive = _match;
                        _selected = true;
                    }
                }
            }

            if (_selected == false)
            {
                // If the selected drive has been removed, select the item in the position that the removed drive previously had.
                int _index = _selectedIndex;
                // Clamps the index to the shortened list. For example, with _selectedIndex 3 and
                // the list now holding 3 drives, _index becomes 2 and the last drive is chosen.
                // With an empty list it becomes -1.
                if (_index >= Drives.Count())
                    _index = Drives.Count() - 1;
                if (_index >= 0)
                {
                    // If the drive at that position is already selected, assigning it would not
                    // fire the change callback, so the index is stored directly instead.
                    if (!ReferenceEquals(SelectedDrive, Drives.ElementAt(_index)))
                    {
                        SelectedDrive = Drives.ElementAt(_index);
                    }
                    else
                    {
                        _selectedIndex = _index;
                    }
                }
                else if (SelectedDrive != null)
                {
                    SelectedDrive = null;
                }
                else
                {
                    // Reached only with _index below zero and nothing selected, which keeps
                    // _selectedIndex at -1.
                    _selectedIndex = _index;
                }

                // If nothing is selected, select the first item.
                if (SelectedDrive is null && Drives.Any())
                {
                    SelectedDrive = Drives.First();
                }
            }

            // Stored after the selection is made, so the next call compares against this count.
            LastDrivesCount = Drives.Count();

            // The title binding is rebuilt on every change. Before the template is applied there is
            // nothing to bind yet; the template's own bindings read the title and the buttons'
            // visibility when it is applied.
            if (TextBlockTitle is null)
                return;
            // Binds through TemplatedParent to SelectedDrive.Title, the title of whichever drive
            // is selected.
            var b = new System.Windows.Data.Binding("SelectedDrive.Title");
            b.RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent);
            TextBlockTitle.SetBinding(TextBlock.TextProperty, b);

            // Forces the buttons' visibility multi-bindings to re-evaluate against the new list
            // and selection.
            BindingOperations.GetMultiBindingExpression(ButtonAdd, UIElement.VisibilityProperty).UpdateTarget();
            BindingOperations.GetMultiBindingExpression(ButtonBack, UIElement.VisibilityProperty).UpdateTarget();
            BindingOperations.GetMultiBindingExpression(ButtonForward, UIElement.VisibilityProperty).UpdateTarget();
        }

        private FlatButton _ButtonBack;
        /// <summary>
        /// Template part. The setter moves the Click handler from the old button to the new one
        /// when the template is re-applied, so an old part never keeps calling in.
        /// </summary>
        private FlatButton ButtonBack
        {
            get
            {
                return _ButtonBack;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new RoutedEventHandler(ButtonBack_Click);
                if (_ButtonBack != null)
                {
                    _ButtonBack.Click -= eventHandler;
                }

                _ButtonBack = value;
                if (_ButtonBack != null)
                {
                    _ButtonBack.Click += eventHandler;
                }
            }
        }

        private FlatButton _ButtonAdd;
        /// <summary>
        /// Same handler-moving template part as ButtonBack, wired to ButtonAdd_Click.
        /// </summary>
        private FlatButton ButtonAdd
        {
            get
            {
                return _ButtonAdd;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new RoutedEventHandler(ButtonAdd_Click);
                if (_ButtonAdd != null)
                {
                    _ButtonAdd.Click -= eventHandler;
                }

                _ButtonAdd = value;
                if (_ButtonAdd != null)
                {
                    _ButtonAdd.Click += eventHandler;
                }
            }
        }
        private FlatButton _ButtonForward;
        /// <summary>
        /// Same handler-moving template part, wired to ButtonForward_Click.
        /// </summary>
        private FlatButton ButtonForward
        {
            get
            {
                return _ButtonForward;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new RoutedEventHandler(ButtonForward_Click);
                if (_ButtonForward != null)
                {
                    _ButtonForward.Click -= eventHandler;
                }

                _ButtonForward = value;
                if (_ButtonForward != null)
                {
                    _ButtonForward.Click += eventHandler;
                }
            }
        }
        private TextBlock _TextBlockLinkDrives;
        private TextBlock TextBlockLinkDrives
        {
            get
            {
                return _TextBlockLinkDrives;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _TextBlockLinkDrives = value;
            }
        }
        private TextBlock _TextBlockTitle;
        private TextBlock TextBlockTitle
        {
            get
            {
                return _TextBlockTitle;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _TextBlockTitle = value;
            }
        }
        private Hyperlink _LinkDrives;
        /// <summary>
        /// Opens the drive menu when clicked; the setter moves the handler between template
        /// instances like the buttons.
        /// </summary>
        private Hyperlink LinkDrives
        {
            get
            {
                return _LinkDrives;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new RoutedEventHandler(LinkDrives_Click);
                if (_LinkDrives != null)
                {
                    _LinkDrives.Click -= eventHandler;
                }

                _LinkDrives = value;
                if (_LinkDrives != null)
                {
                    _LinkDrives.Click += eventHandler;
                }
            }
        }
        private ContextMenu _MenuDrives;
        private ContextMenu MenuDrives
        {
            get
            {
                return _MenuDrives;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _MenuDrives = value;
            }
        }
        private ContentPresenter _ContentPresenterMain;
        private ContentPresenter ContentPresenterMain
        {
            get
            {
                return _ContentPresenterMain;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ContentPresenterMain = value;
            }
        }
        private MultiBinding BindingAdd;
        /// <summary>
        /// Points the default style key at this type so the theme style for DriveSelectionBar is
        /// applied, and keeps the bar out of keyboard focus.
        /// </summary>
        static DriveSelectionBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DriveSelectionBar), new FrameworkPropertyMetadata(typeof(DriveSelectionBar)));
            FocusableProperty.OverrideMetadata(typeof(DriveSelectionBar), new FrameworkPropertyMetadata(false));
        }

        public DriveSelectionBar()
        {
            // -1 marks that nothing is selected until the first selection or list change.
            this._selectedIndex = -1;
            LastSelectedDriveIdValue = Settings.Main.Item.LastSelectedDriveUid;
            LastDrivesCountValue = Settings.Main.Item.LastDrivesCount;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ButtonBack = GetTemplateChild("ButtonBack") as FlatButton;
            ButtonAdd = GetTemplateChild("ButtonAdd") as FlatButton;
            ButtonForward = GetTemplateChild("ButtonForward") as FlatButton;
            TextBlockTitle = GetTemplateChild("TextBlockTitle") as TextBlock;
            TextBlockLinkDrives = GetTemplateChild("TextBlockLinkDrives") as TextBlock;
            LinkDrives = GetTemplateChild("LinkDrives") as Hyperlink;
            // The menu is taken from the hyperlink's ContextMenu, so the template's LinkDrives
            // needs one for the lines after it to run.
            MenuDrives = LinkDrives.ContextMenu;
            // A single handler on the menu catches the routed Click of every MenuItem, including
            // items generated from data.
            MenuDrives.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(MenuDrives_Click));
            // The menu is placed against the TextBlock that contains the hyperlink, because a
            // Hyperlink is not a UIElement.
            MenuDrives.PlacementTarget = LinkDrives.Parent as TextBlock;
            MenuDrives.Placement = PlacementMode.Custom;
            MenuDrives.CustomPopupPlacementCallback = MenuDrives_PlacementCallback;

            ContentPresenterMain = GetTemplateChild("ContentPresenterMain") as ContentPresenter;
            // Re-shows the current selection in the newly applied template.
            Content = SelectedDrive;
        }
        /// <summary>
        /// Same stepping rule as ButtonForward_Click: moves one drive on unless the last drive is
        /// selected.
        /// </summary>
        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            if (_selectedIndex < Drives.Count() - 1)
            {
                SelectedDrive = Drives.ElementAt(_selectedIndex + 1);
            }
        }
        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing at index 0 or -1. Otherwise it selects the previous drive, and the
            // change callback lowers _selectedIndex.
            if (_selectedIndex > 0)
            {
                SelectedDrive = Drives.ElementAt(_selectedIndex - 1);
            }
        }
        private void ButtonForward_Click(object sender, RoutedEventArgs e)
        {
            // With _selectedIndex at -1 and a non-empty list, this selects the first drive.
            if (_selectedIndex < Drives.Count() - 1)
            {
                SelectedDrive = Drives.ElementAt(_selectedIndex + 1);
            }
        }
        private void LinkDrives_Click(object sender, RoutedEventArgs e)
        {
            MenuDrives.IsOpen = true;
        }
        /// <summary>
        /// Centres the menu horizontally under its target. For example, a 100-wide target and a
        /// 60-wide popup give x = 20, with y at the target's height.
        /// </summary>
        private CustomPopupPlacement[] MenuDrives_PlacementCallback(System.Windows.Size popupSize, System.Windows.Size targetSize, System.Windows.Point offset)
        {
            var _customPopupPlacement = new CustomPopupPlacement[]
            {
                new CustomPopupPlacement(new System.Windows.Point((targetSize.Width - popupSize.Width)/ 2d, targetSize.Height), PopupPrimaryAxis.None)
            };
            return _customPopupPlacement;
        }
        private void MenuDrives_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the clicked MenuItem itself. Its DataContext is taken as the
            // drive, and any non-drive context clears the selection.
            var _menuItem = e.OriginalSource as MenuItem;
            if (_menuItem is object)
            {
                SelectedDrive = _menuItem.DataContext as IDrive;
            }
        }
    }
}
