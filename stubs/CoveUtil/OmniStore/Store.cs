// Stand-in for the maker's CoveUtil library (OmniStore): the object store. Objects have ids and an
// optional parent; every change bumps CurrentVersion, so another store can mirror this one through
// change sets (GetChanges / ApplyChanges). A store created with a directory keeps its objects in a
// file there.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using CoveUtil.WeakEvents;
using Newtonsoft.Json;

namespace CoveUtil.OmniStore
{
    public sealed class Store : IDisposable
    {
        public enum ChangeTypes { Added, Changed, Removed, Reset }

        /// <summary>
        /// Raised for each added, changed and removed object, and once (Reset, no item) when the
        /// store is emptied by ResetChanges. FromPropertyChange is true only when a property
        /// setter of a held object changed it (stores created with watchPropertyChanges).
        /// </summary>
        public sealed class ItemChangedWeakEventArgs : EventArgs
        {
            public ChangeTypes ChangeType { get; internal set; }
            public IStorable NewItem { get; internal set; }
            /// <summary>A copy of the object before a change applied by ApplyChanges or Update, else null.</summary>
            public IStorable OldItem { get; internal set; }
            public Guid ItemId { get; internal set; }
            public Guid? ParentId { get; internal set; }
            public bool FromPropertyChange { get; internal set; }
        }

        public sealed class ItemAddedWeakEventArgs : EventArgs
        {
            public IStorable Item { get; internal set; }
            public Type StoredType { get; internal set; }
        }

        public sealed class ItemRemovedWeakEventArgs : EventArgs
        {
            public IStorable Item { get; internal set; }
            public Type StoredType { get; internal set; }
        }

        /// <summary>
        /// The objects changed after a version (as serialized copies, parents before children)
        /// and the ids of the objects deleted after it.
        /// </summary>
        public sealed class StoreChanges
        {
            public sealed class ChangedObject
            {
                public Guid Id;
                public Guid? ParentId;
                public string Data;
            }

            public sealed class DeletedObject
            {
                public Guid Id;
                public Guid? ParentId;
            }

            public Guid InstanceId;
            public long Version;
            public DateTime TimeUtc;
            public long Timestamp;
            public long TimestampFrequency;
            public List<ChangedObject> Changed = new List<ChangedObject>();
            public List<DeletedObject> Deleted = new List<DeletedObject>();
        }

        private sealed class Entry
        {
            public Guid Id;
            public Guid? ParentId;
            public IStorable Item;
            public long Version;
        }

        private sealed class ReferenceComparer : IEqualityComparer<IStorable>
        {
            public bool Equals(IStorable x, IStorable y) { return ReferenceEquals(x, y); }
            public int GetHashCode(IStorable obj) { return RuntimeHelpers.GetHashCode(obj); }
        }

        private readonly object _lock = new object();
        private readonly List<Entry> _entries = new List<Entry>();
        private readonly Dictionary<Guid, Entry> _byId = new Dictionary<Guid, Entry>();
        private readonly Dictionary<IStorable, Entry> _byItem = new Dictionary<IStorable, Entry>(new ReferenceComparer());
        private readonly Dictionary<Guid, StoreChanges.DeletedObject> _deleted = new Dictionary<Guid, StoreChanges.DeletedObject>();
        private readonly Dictionary<Guid, long> _deletedVersions = new Dictionary<Guid, long>();
        private readonly bool _readOnly;
        private readonly bool _watchPropertyChanges;
        private readonly bool _raiseEvents;
        private readonly FileInfo _file;
        private TimeSpan _timeOffset;
        private long _sourceTimestamp;
        private long _localTimestamp;
        private long _timestampFrequency = Stopwatch.Frequency;
        private Thread _applyingThread;

        private readonly FastSmartWeakEvent<EventHandler<ItemChangedWeakEventArgs>> _itemChanged = new FastSmartWeakEvent<EventHandler<ItemChangedWeakEventArgs>>();
        private readonly FastSmartWeakEvent<EventHandler<ItemAddedWeakEventArgs>> _itemAdded = new FastSmartWeakEvent<EventHandler<ItemAddedWeakEventArgs>>();
        private readonly FastSmartWeakEvent<EventHandler<ItemRemovedWeakEventArgs>> _itemRemoved = new FastSmartWeakEvent<EventHandler<ItemRemovedWeakEventArgs>>();

        public event EventHandler<ItemChangedWeakEventArgs> ItemChangedWeak { add { _itemChanged.Add(value); } remove { _itemChanged.Remove(value); } }
        public event EventHandler<ItemAddedWeakEventArgs> ItemAddedWeak { add { _itemAdded.Add(value); } remove { _itemAdded.Remove(value); } }
        public event EventHandler<ItemRemovedWeakEventArgs> ItemRemovedWeak { add { _itemRemoved.Add(value); } remove { _itemRemoved.Remove(value); } }

        /// <summary>Identifies this store instance; a mirror that sees another id must start over.</summary>
        public Guid InstanceId { get; } = Guid.NewGuid();
        public long CurrentVersion { get; private set; }
        public bool TraceChanges { get; set; }

        /// <summary>The time of the store the objects come from (a mirror follows its source's clock).</summary>
        public DateTime TimeUtc
        {
            get { return DateTime.UtcNow + _timeOffset; }
        }

        /// <summary>
        /// The tick count of the store the objects come from (Timestamp fields of the objects are
        /// in these ticks), with TimestampFrequency ticks per second.
        /// </summary>
        public long Timestamp
        {
            get { return _sourceTimestamp + (long)((Stopwatch.GetTimestamp() - _localTimestamp) * ((double)_timestampFrequency / Stopwatch.Frequency)); }
        }

        public long TimestampFrequency
        {
            get { return _timestampFrequency; }
        }

        private Store(bool readOnly, FileInfo file, bool watchPropertyChanges, bool traceChanges, bool raiseEvents)
        {
            _readOnly = readOnly;
            _file = file;
            _watchPropertyChanges = watchPropertyChanges;
            TraceChanges = traceChanges;
            _raiseEvents = raiseEvents;
        }

        /// <summary>
        /// With persist and a directory, the objects are loaded from and saved to the file
        /// "storeName.json" (default "Store.json") in it. A read-only store refuses changes other
        /// than ApplyChanges / ResetChanges. With watchPropertyChanges, property setters of the
        /// held objects raise ItemChangedWeak with FromPropertyChange.
        /// </summary>
        public static Store Create(bool persist, bool readOnly, DirectoryInfo directory, bool watchPropertyChanges, string storeName, bool traceChanges, bool raiseEvents)
        {
            FileInfo file = persist && directory != null ? new FileInfo(Path.Combine(directory.FullName, (storeName ?? "Store") + ".json")) : null;
            var store = new Store(readOnly, file, watchPropertyChanges, traceChanges, raiseEvents);
            if (file != null && file.Exists)
                store.Apply(JsonConvert.DeserializeObject<StoreChanges>(File.ReadAllText(file.FullName)));
            return store;
        }

        #region Locking and reading

        /// <summary>
        /// Holds the store's (re-entrant) lock until the context is disposed. A timeout that
        /// passes without the lock throws TimeoutException. (contextId is accepted for the
        /// callers, who pass none.)
        /// </summary>
        public DisposableContext UsingLockContext(Guid? contextId = null, TimeSpan? timeout = null)
        {
            if (timeout.HasValue && timeout.Value > TimeSpan.Zero)
            {
                if (!Monitor.TryEnter(_lock, timeout.Value))
                    throw new TimeoutException("Timed out waiting for the store lock.");
            }
            else
                Monitor.Enter(_lock);
            return new DisposableContext(() => Monitor.Exit(_lock));
        }

        public bool IsInStore(IStorable item)
        {
            lock (_lock)
                return item != null && _byItem.ContainsKey(item);
        }

        public Guid GetObjectId(IStorable item)
        {
            lock (_lock)
            {
                Entry entry;
                if (item == null || !_byItem.TryGetValue(item, out entry))
                    throw new KeyNotFoundException("The object is not in the store.");
                return entry.Id;
            }
        }

        public IStorable GetObjectById(Guid id)
        {
            lock (_lock)
            {
                Entry entry;
                return _byId.TryGetValue(id, out entry) ? entry.Item : null;
            }
        }

        /// <summary>
        /// With includeDerived the objects of T and of types derived from it, else of T itself.
        /// </summary>
        public IList<T> GetObjects<T>(bool includeDerived = true) where T : class
        {
            lock (_lock)
                return _entries.Where(e => Matches(e, typeof(T), includeDerived)).Select(e => (T)(object)e.Item).ToList();
        }

        public IList<T> GetObjects<T>(IStorable parent) where T : class
        {
            lock (_lock)
            {
                Guid? parentId = IdOrNull(parent);
                if (parentId == null)
                    return new List<T>();
                return _entries.Where(e => e.ParentId == parentId && e.Item is T).Select(e => (T)(object)e.Item).ToList();
            }
        }

        public IList<IStorable> GetObjects(Type type, bool includeDerived)
        {
            lock (_lock)
                return _entries.Where(e => Matches(e, type, includeDerived)).Select(e => e.Item).ToList();
        }

        public T GetFirstObject<T>(bool includeDerived = true) where T : class
        {
            lock (_lock)
                return (T)(object)_entries.FirstOrDefault(e => Matches(e, typeof(T), includeDerived))?.Item;
        }

        public T GetFirstObject<T>(IStorable parent) where T : class
        {
            return GetObjects<T>(parent).FirstOrDefault();
        }

        public IStorable GetParent(IStorable item)
        {
            lock (_lock)
            {
                Entry entry, parent;
                if (item == null || !_byItem.TryGetValue(item, out entry) || entry.ParentId == null)
                    return null;
                return _byId.TryGetValue(entry.ParentId.Value, out parent) ? parent.Item : null;
            }
        }

        public T GetParent<T>(IStorable item) where T : class
        {
            return GetParent(item) as T;
        }

        /// <summary>
        /// A read-only copy of the store's contents as they are now: the same objects under the
        /// same ids and parents. Later additions and removals do not reach it.
        /// </summary>
        public Store AsSnapshot()
        {
            lock (_lock)
            {
                var snapshot = new Store(true, null, false, false, false);
                foreach (var entry in _entries)
                    snapshot.AddEntry(entry.Id, entry.ParentId, entry.Item, entry.Version);
                snapshot.CurrentVersion = CurrentVersion;
                snapshot._timeOffset = _timeOffset;
                snapshot._sourceTimestamp = _sourceTimestamp;
                snapshot._localTimestamp = _localTimestamp;
                snapshot._timestampFrequency = _timestampFrequency;
                return snapshot;
            }
        }

        private static bool Matches(Entry entry, Type type, bool includeDerived)
        {
            return includeDerived ? type.IsInstanceOfType(entry.Item) : entry.Item.GetType() == type;
        }

        private Guid? IdOrNull(IStorable item)
        {
            Entry entry;
            return item != null && _byItem.TryGetValue(item, out entry) ? entry.Id : (Guid?)null;
        }

        #endregion

        #region Changes made on this store

        /// <summary>Adds an object (under a parent that is in the store) and returns its new id.</summary>
        public Guid Add(IStorable item, IStorable parent = null)
        {
            lock (_lock)
            {
                CheckWritable();
                Guid? parentId = parent == null ? (Guid?)null : GetObjectId(parent);
                Entry entry = AddEntry(Guid.NewGuid(), parentId, item, ++CurrentVersion);
                Raise(ChangeTypes.Added, entry, null, false);
                Persist();
                return entry.Id;
            }
        }

        /// <summary>Records that a held object was changed: it goes into the next change sets and the file.</summary>
        public void Save(IStorable item)
        {
            lock (_lock)
            {
                CheckWritable();
                Entry entry;
                if (!_byItem.TryGetValue(item, out entry))
                    throw new KeyNotFoundException("The object is not in the store.");
                entry.Version = ++CurrentVersion;
                Raise(ChangeTypes.Changed, entry, null, false);
                Persist();
            }
        }

        /// <summary>
        /// Copies newData into the object with this id (the held instance stays, with its id and
        /// parent), as a change.
        /// </summary>
        public void Update(Guid id, IStorable newData)
        {
            lock (_lock)
            {
                CheckWritable();
                Entry entry;
                if (!_byId.TryGetValue(id, out entry))
                    throw new KeyNotFoundException("No object with this id is in the store.");
                IStorable oldItem = (IStorable)StoreSerializer.Clone(entry.Item);
                Populate(entry, StoreSerializer.Serialize(newData));
                entry.Version = ++CurrentVersion;
                Raise(ChangeTypes.Changed, entry, oldItem, false);
                Persist();
            }
        }

        /// <summary>Removes the object with this id and its children.</summary>
        public void Delete(Guid id)
        {
            lock (_lock)
            {
                CheckWritable();
                Entry entry;
                if (!_byId.TryGetValue(id, out entry))
                    return;
                RemoveEntry(entry, ++CurrentVersion);
                Persist();
            }
        }

        private void CheckWritable()
        {
            if (_readOnly)
                throw new InvalidOperationException("The store is read-only.");
        }

        #endregion

        #region Change sets

        /// <summary>
        /// Copies of the objects changed after sinceVersion and the objects deleted after it
        /// (sinceVersion 0 gives every object and no deletions).
        /// </summary>
        public StoreChanges GetChanges(long sinceVersion)
        {
            lock (_lock)
            {
                var changes = new StoreChanges { InstanceId = InstanceId, Version = CurrentVersion, TimeUtc = TimeUtc, Timestamp = Timestamp, TimestampFrequency = TimestampFrequency };
                foreach (var entry in _entries.Where(e => e.Version > sinceVersion))
                    changes.Changed.Add(new StoreChanges.ChangedObject { Id = entry.Id, ParentId = entry.ParentId, Data = StoreSerializer.Serialize(entry.Item) });
                if (sinceVersion > 0)
                    changes.Deleted.AddRange(_deleted.Values.Where(d => _deletedVersions[d.Id] > sinceVersion));
                return changes;
            }
        }

        /// <summary>
        /// Brings this (mirror) store in line with a change set: deleted objects go, new ones are
        /// added, existing ones are updated in place, and CurrentVersion becomes the set's version.
        /// </summary>
        public void ApplyChanges(StoreChanges changes)
        {
            lock (_lock)
            {
                Apply(changes);
                Persist();
            }
        }

        private void Apply(StoreChanges changes)
        {
            lock (_lock)
            {
                foreach (var deleted in changes.Deleted)
                {
                    Entry entry;
                    if (_byId.TryGetValue(deleted.Id, out entry))
                        RemoveEntry(entry, changes.Version);
                }
                // The changed and added objects are raised once the whole set is in, so a handler
                // sees the store as the set leaves it (a task's ended status with its results).
                var raised = new List<Action>();
                foreach (var changed in changes.Changed)
                {
                    Entry entry;
                    if (_byId.TryGetValue(changed.Id, out entry))
                    {
                        IStorable oldItem = (IStorable)StoreSerializer.Clone(entry.Item);
                        Populate(entry, changed.Data);
                        entry.ParentId = changed.ParentId;
                        entry.Version = changes.Version;
                        raised.Add(() => Raise(ChangeTypes.Changed, entry, oldItem, false));
                    }
                    else
                    {
                        entry = AddEntry(changed.Id, changed.ParentId, (IStorable)StoreSerializer.Deserialize(changed.Data), changes.Version);
                        raised.Add(() => Raise(ChangeTypes.Added, entry, null, false));
                    }
                }
                CurrentVersion = changes.Version;
                _timeOffset = changes.TimeUtc == default(DateTime) ? TimeSpan.Zero : changes.TimeUtc - DateTime.UtcNow;
                if (changes.TimestampFrequency > 0)
                {
                    _sourceTimestamp = changes.Timestamp;
                    _localTimestamp = Stopwatch.GetTimestamp();
                    _timestampFrequency = changes.TimestampFrequency;
                }
                foreach (var raise in raised)
                    raise();
            }
        }

        /// <summary>Empties the store and sets its version to 0, so the next change set holds everything.</summary>
        public void ResetChanges()
        {
            lock (_lock)
            {
                var removed = _entries.ToArray();
                foreach (var entry in removed)
                    ForgetEntry(entry);
                _deleted.Clear();
                _deletedVersions.Clear();
                CurrentVersion = 0;
                _timeOffset = TimeSpan.Zero;
                foreach (var entry in removed)
                    RaiseRemoved(entry);
                if (removed.Length > 0)
                    RaiseChanged(new ItemChangedWeakEventArgs { ChangeType = ChangeTypes.Reset });
                Persist();
            }
        }

        #endregion

        #region Entries

        private Entry AddEntry(Guid id, Guid? parentId, IStorable item, long version)
        {
            var entry = new Entry { Id = id, ParentId = parentId, Item = item, Version = version };
            _byItem.Add(item, entry);
            _byId.Add(id, entry);
            _entries.Add(entry);
            _deleted.Remove(id);
            _deletedVersions.Remove(id);
            if (!_readOnly && item is StorableBase)
                ((StorableBase)item).HoldingStore = this;
            if (_watchPropertyChanges && item is INotifyPropertyChanged)
                ((INotifyPropertyChanged)item).PropertyChanged += Item_PropertyChanged;
            return entry;
        }

        /// <summary>Removes the entry and its children (children first), recording the deletions.</summary>
        private void RemoveEntry(Entry entry, long version)
        {
            foreach (var child in _entries.Where(e => e.ParentId == entry.Id).ToArray())
                RemoveEntry(child, version);
            ForgetEntry(entry);
            _deleted[entry.Id] = new StoreChanges.DeletedObject { Id = entry.Id, ParentId = entry.ParentId };
            _deletedVersions[entry.Id] = version;
            RaiseRemoved(entry);
            Raise(ChangeTypes.Removed, entry, null, false);
        }

        private void ForgetEntry(Entry entry)
        {
            _entries.Remove(entry);
            _byId.Remove(entry.Id);
            _byItem.Remove(entry.Item);
            var storable = entry.Item as StorableBase;
            if (storable != null && storable.HoldingStore == this)
                storable.HoldingStore = null;
            if (_watchPropertyChanges && entry.Item is INotifyPropertyChanged)
                ((INotifyPropertyChanged)entry.Item).PropertyChanged -= Item_PropertyChanged;
        }

        /// <summary>Copies serialized data into the held object; its setters do not count as property changes.</summary>
        private void Populate(Entry entry, string data)
        {
            Thread applying = _applyingThread;
            _applyingThread = Thread.CurrentThread;
            try
            {
                StoreSerializer.Populate(data, entry.Item);
            }
            finally
            {
                _applyingThread = applying;
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_applyingThread == Thread.CurrentThread)
                return;
            lock (_lock)
            {
                Entry entry;
                if (_byItem.TryGetValue((IStorable)sender, out entry))
                    Raise(ChangeTypes.Changed, entry, null, true);
            }
        }

        #endregion

        #region Events and persistence

        private void Raise(ChangeTypes changeType, Entry entry, IStorable oldItem, bool fromPropertyChange)
        {
            if (changeType == ChangeTypes.Changed && _raiseEvents && entry.Item is StorableBase)
                ((StorableBase)entry.Item).RaiseChanged();
            if (changeType == ChangeTypes.Added && _raiseEvents)
                _itemAdded.Raise(this, new ItemAddedWeakEventArgs { Item = entry.Item, StoredType = entry.Item.GetType() });
            RaiseChanged(new ItemChangedWeakEventArgs
            {
                ChangeType = changeType,
                NewItem = entry.Item,
                OldItem = oldItem,
                ItemId = entry.Id,
                ParentId = entry.ParentId,
                FromPropertyChange = fromPropertyChange
            });
        }

        private void RaiseRemoved(Entry entry)
        {
            if (_raiseEvents)
                _itemRemoved.Raise(this, new ItemRemovedWeakEventArgs { Item = entry.Item, StoredType = entry.Item.GetType() });
        }

        private void RaiseChanged(ItemChangedWeakEventArgs e)
        {
            if (TraceChanges)
                System.Diagnostics.Trace.TraceInformation("Store {0}: {1} {2} {3}", InstanceId, e.ChangeType, e.ItemId, e.NewItem?.GetType().Name);
            if (_raiseEvents)
                _itemChanged.Raise(this, e);
        }

        private void Persist()
        {
            if (_file == null)
                return;
            Directory.CreateDirectory(_file.DirectoryName);
            StoreChanges contents = GetChanges(0);
            contents.TimeUtc = default(DateTime);
            contents.TimestampFrequency = 0;
            File.WriteAllText(_file.FullName, JsonConvert.SerializeObject(contents, Formatting.Indented));
        }

        public void Dispose()
        {
            lock (_lock)
            {
                foreach (var entry in _entries.ToArray())
                    ForgetEntry(entry);
            }
        }

        #endregion
    }
}
