// Stand-in for the maker's CoveUtil library (OmniStore): the objects that a Store can hold.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace CoveUtil.OmniStore
{
    /// <summary>
    /// An object that a Store can hold.
    /// </summary>
    public interface IStorable
    {
    }

    /// <summary>
    /// Base of the storable info classes. A property setter that goes through Set reports the
    /// change, so the Store that holds the object raises ItemChangedWeak with FromPropertyChange.
    /// Clone is a deep copy.
    /// </summary>
    public abstract class StorableBase : IStorable, ICloneable, INotifyPropertyChanged
    {
        public delegate void ChangedEventHandler(IStorable sender);

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised (on the store's thread) when the store that holds this object records a change of it.</summary>
        public event ChangedEventHandler Changed;

        /// <summary>
        /// The store that holds this object (set when it is added, cleared when it is removed);
        /// Save() on the object goes through it.
        /// </summary>
        [JsonIgnore]
        public Store HoldingStore { get; internal set; }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        internal void RaiseChanged()
        {
            Changed?.Invoke(this);
        }

        public object Clone()
        {
            return StoreSerializer.Clone(this);
        }
    }
}
