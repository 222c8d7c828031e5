// Stand-in for the maker's CoveUtil library (DataInfo): the base of the view models over a Store.
// It watches the store's ItemChangedWeak and raises PropertyChanged for the properties registered
// with the changed object's type. Uses no WPF types; marshals through the WindowsBase Dispatcher
// only when RequireMarshalToUiThread is set.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using CoveUtil.Actions;
using CoveUtil.OmniStore;

namespace CoveUtil.DataInfo
{
    public abstract class BaseDataInfo : INotifyPropertyChanged
    {
        [Flags]
        public enum PropertyChangeTypes
        {
            Added = 1,
            Removed = 2,
            Changed = 4,
            /// <summary>The whole store was reset (emptied).</summary>
            Store = 8,
            AllExceptStore = Added | Removed | Changed,
            All = AllExceptStore | Store
        }

        private sealed class Watch
        {
            public Type Type;
            public bool Child;
            public PropertyChangeTypes Types;
            public string[] Properties;
        }

        /// <summary>How long CoalescePropertyChanges gathers changes before raising them.</summary>
        private const int CoalesceDelayMs = 50;

        private static readonly List<WeakReference> Instances = new List<WeakReference>();

        private readonly List<Watch> _watches = new List<Watch>();
        private readonly HashSet<string> _noFilter = new HashSet<string>();
        private readonly Dictionary<string, object> _lastValues = new Dictionary<string, object>();
        private readonly HashSet<string> _pending = new HashSet<string>();
        private readonly Dispatcher _dispatcher;
        private DelayedAction _coalesce;

        public event PropertyChangedEventHandler PropertyChanged;

        public Store Store { get; }

        /// <summary>Gathers the changes of a burst and raises each property once, a moment later.</summary>
        public bool CoalescePropertyChanges { get; set; }

        /// <summary>Raises PropertyChanged on the thread that created this object (when it has a Dispatcher).</summary>
        public bool RequireMarshalToUiThread { get; set; }

        /// <summary>
        /// Raise every change. Otherwise a named property is raised only when its value differs
        /// from the value last raised (unless it was registered with RegisterNoFilter).
        /// </summary>
        public bool NoFilter { get; set; }

        /// <summary>A frozen data info keeps its item and no longer follows the store.</summary>
        public bool IsFrozen { get; private set; }

        public virtual string Key
        {
            get { return GetType().FullName; }
        }

        protected BaseDataInfo(Store Store)
        {
            this.Store = Store;
            _dispatcher = Dispatcher.FromThread(Thread.CurrentThread);
            Store.ItemChangedWeak += Store_ItemChangedWeak;
            lock (Instances)
            {
                Instances.RemoveAll(r => !r.IsAlive);
                Instances.Add(new WeakReference(this));
            }
        }

        /// <summary>Raises every property of every live data info of type T.</summary>
        public static void TestRaiseChanged<T>() where T : BaseDataInfo
        {
            List<T> live;
            lock (Instances)
                live = Instances.Select(r => r.Target).OfType<T>().ToList();
            foreach (var info in live)
                info.RaiseChangedAll();
        }

        public void Freeze()
        {
            IsFrozen = true;
        }

        #region Watches

        /// <summary>Any change of an object of type T raises the properties (all when none are named).</summary>
        protected void RegisterWatchType<T>(params string[] Properties)
        {
            RegisterWatchType<T>(PropertyChangeTypes.All, Properties);
        }

        protected void RegisterWatchType<T>(PropertyChangeTypes PropertyChangeTypes, params string[] Properties)
        {
            AddWatch(typeof(T), false, PropertyChangeTypes, Properties);
        }

        /// <summary>Like RegisterWatchType, for objects of type T that are children of the item.</summary>
        protected void RegisterChildWatchType<T>(params string[] Properties)
        {
            AddWatch(typeof(T), true, PropertyChangeTypes.All, Properties);
        }

        /// <summary>The property is raised on every change, without comparing its value.</summary>
        protected void RegisterNoFilter(string PropertyName)
        {
            lock (_noFilter)
                _noFilter.Add(PropertyName);
        }

        private void AddWatch(Type type, bool child, PropertyChangeTypes types, string[] properties)
        {
            lock (_watches)
                _watches.Add(new Watch { Type = type, Child = child, Types = types, Properties = properties ?? new string[0] });
        }

        /// <summary>The object whose children the child watches follow (none here).</summary>
        protected virtual IStorable WatchedItem
        {
            get { return null; }
        }

        /// <summary>Changed objects that count as the same (for the display) raise nothing.</summary>
        protected virtual bool IsSameStorable(IStorable Item1, IStorable Item2)
        {
            return false;
        }

        private void Store_ItemChangedWeak(object sender, Store.ItemChangedWeakEventArgs e)
        {
            if (IsFrozen)
                return;
            PropertyChangeTypes type = ToPropertyChangeType(e.ChangeType);
            var names = new List<string>();
            bool all = false;
            lock (_watches)
            {
                foreach (var watch in _watches)
                {
                    if ((watch.Types & type) == 0)
                        continue;
                    if (type != PropertyChangeTypes.Store)
                    {
                        if (!watch.Type.IsInstanceOfType(e.NewItem) || (watch.Child && !IsChildOfWatchedItem(e)))
                            continue;
                        if (type == PropertyChangeTypes.Changed && e.OldItem != null && IsSameStorable(e.OldItem, e.NewItem))
                            continue;
                    }
                    if (watch.Properties.Length == 0)
                        all = true;
                    names.AddRange(watch.Properties);
                }
            }
            OnStoreItemChanged(e, type);
            if (all)
                RaiseChangedAll();
            else if (names.Count > 0)
                RaiseChanged(names.Distinct().ToArray());
        }

        /// <summary>Called for every change of the store, before the watched properties are raised.</summary>
        internal virtual void OnStoreItemChanged(Store.ItemChangedWeakEventArgs e, PropertyChangeTypes type)
        {
        }

        internal static PropertyChangeTypes ToPropertyChangeType(Store.ChangeTypes changeType)
        {
            switch (changeType)
            {
                case OmniStore.Store.ChangeTypes.Added: return PropertyChangeTypes.Added;
                case OmniStore.Store.ChangeTypes.Removed: return PropertyChangeTypes.Removed;
                case OmniStore.Store.ChangeTypes.Changed: return PropertyChangeTypes.Changed;
                default: return PropertyChangeTypes.Store;
            }
        }

        private bool IsChildOfWatchedItem(Store.ItemChangedWeakEventArgs e)
        {
            IStorable item = WatchedItem;
            using (Store.UsingLockContext())
                return item != null && e.ParentId.HasValue && Store.IsInStore(item) && Store.GetObjectId(item) == e.ParentId.Value;
        }

        #endregion

        #region Raising

        /// <summary>Raises the named properties; with no names, every property.</summary>
        public void RaiseChanged(params string[] PropertyNames)
        {
            if (PropertyNames == null || PropertyNames.Length == 0)
            {
                RaiseChangedAll();
                return;
            }
            foreach (var name in PropertyNames)
                Queue(name);
        }

        /// <summary>Raises PropertyChanged with an empty name, which stands for every property.</summary>
        public void RaiseChangedAll()
        {
            Queue(string.Empty);
        }

        private void Queue(string name)
        {
            if (!CoalescePropertyChanges)
            {
                Dispatch(new[] { name });
                return;
            }
            lock (_pending)
            {
                _pending.Add(name);
                if (_coalesce == null)
                    _coalesce = new DelayedAction(CoalesceDelayMs, 0);
            }
            _coalesce.CallSoon(Flush);
        }

        private void Flush()
        {
            string[] names;
            lock (_pending)
            {
                names = _pending.Contains(string.Empty) ? new[] { string.Empty } : _pending.ToArray();
                _pending.Clear();
            }
            if (names.Length > 0)
                Dispatch(names);
        }

        private void Dispatch(string[] names)
        {
            if (RequireMarshalToUiThread && _dispatcher != null && !_dispatcher.CheckAccess())
            {
                _dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Dispatch(names)));
                return;
            }
            foreach (var name in names)
                OnPropertyChanged(name);
        }

        /// <summary>
        /// Raises PropertyChanged for the property and returns true, or returns false when the
        /// filter finds its value unchanged.
        /// </summary>
        protected virtual bool OnPropertyChanged(string PropertyName)
        {
            if (string.IsNullOrEmpty(PropertyName))
            {
                lock (_lastValues)
                    _lastValues.Clear();
            }
            else if (!NoFilter && !IsNoFilter(PropertyName) && !ValueChanged(PropertyName))
                return false;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
            return true;
        }

        private bool IsNoFilter(string name)
        {
            lock (_noFilter)
                return _noFilter.Contains(name);
        }

        private bool ValueChanged(string name)
        {
            object value;
            try
            {
                var property = GetType().GetProperty(name);
                if (property == null || property.GetIndexParameters().Length > 0)
                    return true;
                value = property.GetValue(this, null);
            }
            catch (Exception)
            {
                return true;
            }
            lock (_lastValues)
            {
                object last;
                bool same = _lastValues.TryGetValue(name, out last) && Equals(last, value);
                _lastValues[name] = value;
                return !same;
            }
        }

        #endregion
    }
}
