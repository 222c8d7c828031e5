/*
 * Models one node of a lazily loaded folder tree for WPF binding. A node built as expandable
 * starts with a single loading placeholder child. The first time it is expanded, EnumerateChildren
 * runs off the calling thread and its result replaces the whole child list under _itemsLock. Every
 * state change raises PropertyChanged with an empty name, so bindings re-read all properties. Root
 * nodes expand and try to select themselves in the constructor, which starts their load at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.DataInfo
{
    /// <summary>
    /// Subclasses supply selectability, the icon and child enumeration. The base handles loading,
    /// locking and notification.
    /// </summary>
    public abstract class FolderDataInfo : INotifyPropertyChanged
    {
        public abstract bool CanSelect { get; }

        public abstract ImageSource IconSource { get; }

        /// <summary>
        /// Runs on a background thread through LoadItems. An exception thrown here makes the node
        /// end up loaded with no children.
        /// </summary>
        protected abstract IEnumerable<FolderDataInfo> EnumerateChildren();

        private string _pathSeparator = "/";

        protected virtual string PathSeparator
        {
            get
            {
                return _pathSeparator;
            }
        }

        private string _name;

        public string Name
        {
            get
            {
                return _name;
            }

            protected set
            {
                // An empty property name in OnChanged tells WPF that all properties changed.
                // Renaming therefore also refreshes FullPath and anything derived from Name.
                if (Operators.CompareString(_name, value, false) != 0L)
                {
                    _name = value;
                    OnChanged("");
                }
            }
        }

        public string FullPath
        {
            get
            {
                // Example with separator "/": a root named "/" gives "/". Its child "pub" gives
                // "".TrimEnd('/') + "/" + "pub" = "/pub". A grandchild "docs" gives "/pub/docs".
                // Trimming stops a root that already ends in the separator from producing "//pub".
                string Result;
                if (Parent == null)
                {
                    Result = Name;
                }
                else
                {
                    Result = Parent.FullPath.TrimEnd(Conversions.ToChar(PathSeparator)) + PathSeparator + Name;
                }

                return Result;
            }
        }

        private bool _isExpanded;

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                if (_isExpanded ^ value)
                {
                    // A load starts only on a false-to-true change while nothing is loaded yet, so
                    // collapsing and re-expanding does not re-enumerate. The load is started
                    // before _isExpanded is written and runs asynchronously.
                    if (!_isExpanded && value && !_itemsLoaded)
                    {
                        LoadItemsAsync(false);
                    }

                    _isExpanded = value;
                    OnChanged("");
                }
            }
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                if (_isSelected ^ value)
                {
                    // A request to select a non-selectable node is turned into false. The
                    // notification below still fires, so a bound control that set true is pushed
                    // back to false.
                    if (value && !CanSelect)
                    {
                        value = false;
                    }

                    _isSelected = value;
                    OnChanged("");
                }
            }
        }

        public bool IsRoot
        {
            get
            {
                return Parent == null;
            }
        }

        private FolderDataInfo _parent;

        public FolderDataInfo Parent
        {
            get
            {
                return _parent;
            }
        }

        private List<FolderDataInfo> _items = new List<FolderDataInfo>();

        /// <summary>
        /// Guards swapping _items and _itemsLoaded between the loading thread and readers.
        /// </summary>
        private object _itemsLock = RuntimeHelpers.GetObjectValue(new object());

        public IEnumerable<FolderDataInfo> Items
        {
            get
            {
                IEnumerable<FolderDataInfo> Result;
                // The lock covers only reading the field. LoadItems assigns a new list instead of
                // changing the old one, so a reference already handed out keeps its old contents.
                object objectValue = RuntimeHelpers.GetObjectValue(_itemsLock);
                ObjectFlowControl.CheckForSyncLockOnValueType(objectValue);
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(objectValue, ref lockTaken);
                    Result = _items;
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(objectValue);
                    }
                }

                return Result;
            }
        }

        private bool _itemsLoaded;

        protected bool ItemsLoaded
        {
            get
            {
                return _itemsLoaded;
            }
        }

        public FolderDataInfo(FolderDataInfo ParentFolder, string Name, bool IsExpandable)
        {
            _parent = ParentFolder;
            _name = Name;
            if (IsExpandable)
            {
                // The placeholder makes the tree show an expander before any children are known.
                // It is discarded when LoadItems replaces _items.
                _items.Add(new Placeholders2.LoadingFolderInfo(this));
            }

            // During construction, IsSelected consults the virtual CanSelect before the derived
            // constructor body has run. Derived fields still hold their defaults at that point.
            if (IsRoot)
            {
                IsExpanded = true;
                IsSelected = true;
            }
        }

        private void LoadItemsAsync(bool reload)
        {
            // BeginInvoke on the delegate runs LoadItems away from the UI thread. As a result,
            // OnChanged below is raised from that background thread.
            new UpdateCallback(delegate ()
            {
                LoadItems(reload);
            }).BeginInvoke(null, null);
        }

        private void LoadItems(bool reload)
        {
            if (reload || !_itemsLoaded)
            {
                try
                {
                    // Enumeration happens outside the lock so slow I/O does not block Items
                    // readers.
                    IEnumerable<FolderDataInfo> T = EnumerateChildren();
                    object objectValue = RuntimeHelpers.GetObjectValue(_itemsLock);
                    ObjectFlowControl.CheckForSyncLockOnValueType(objectValue);
                    bool lockTaken = false;
                    try
                    {
                        Monitor.Enter(objectValue, ref lockTaken);
                        _items = new List<FolderDataInfo>(T);
                        // Set together with the list under the lock, so readers never see the
                        // loaded flag paired with the placeholder list.
                        _itemsLoaded = true;
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(objectValue);
                        }
                    }

                    OnChanged("");
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    object objectValue2 = RuntimeHelpers.GetObjectValue(_itemsLock);
                    ObjectFlowControl.CheckForSyncLockOnValueType(objectValue2);
                    bool lockTaken = false;
                    try
                    {
                        Monitor.Enter(objectValue2, ref lockTaken);
                        // A failed load still counts as loaded with an empty list. Later
                        // expansions therefore do not retry unless LoadItems is called with reload
                        // set.
                        _items = new List<FolderDataInfo>();
                        _itemsLoaded = true;
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            Monitor.Exit(objectValue2);
                        }
                    }

                    OnChanged("");
                    CloudDriveDialogs.MessageDialogs.ShowError("Unable to enumerate folders.", ex);
                    ProjectData.ClearProjectError();
                }
            }
        }

        private PropertyChangedEventHandler _propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler propertyChangedEventHandler = _propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                // Lock-free subscribe: combine with the current delegate. Retry if another thread
                // replaced _propertyChanged between the read and the CompareExchange.
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = Interlocked.CompareExchange(ref _propertyChanged, value2, propertyChangedEventHandler2);
                }
                while (!ReferenceEquals(propertyChangedEventHandler, propertyChangedEventHandler2));
            }

            remove
            {
                PropertyChangedEventHandler propertyChangedEventHandler = _propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = Interlocked.CompareExchange(ref _propertyChanged, value2, propertyChangedEventHandler2);
                }
                while (!ReferenceEquals(propertyChangedEventHandler, propertyChangedEventHandler2));
            }
        }

        protected void OnChanged(string propertyName = "")
        {
            // Copies the field to a local first, so a concurrent unsubscribe cannot make it null
            // between the check and the call.
            PropertyChangedEventHandler propertyChangedEventHandler = _propertyChanged;
            if (propertyChangedEventHandler != null)
            {
                propertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
