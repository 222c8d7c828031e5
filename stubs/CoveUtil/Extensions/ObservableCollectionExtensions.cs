// Stand-in for the maker's CoveUtil library (Extensions): brings a bound collection in line with a
// new list while keeping the entries that stay.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CoveUtil.Extensions
{
    public static class ObservableCollectionExtensions
    {
        /// <summary>
        /// Makes the collection follow source, in source's order. An entry whose key matches a
        /// source item is kept (with replaceMatches, replaced by that item); new items are
        /// inserted; with removeOthers, entries that match no source item are removed.
        /// </summary>
        public static void Synchronize<T>(this ObservableCollection<T> collection, IEnumerable<T> source, bool replaceMatches, Func<T, string> key, bool removeOthers)
        {
            var items = source.ToList();
            if (removeOthers)
            {
                var keys = new HashSet<string>(items.Select(key));
                for (int i = collection.Count - 1; i >= 0; i--)
                {
                    if (!keys.Contains(key(collection[i])))
                        collection.RemoveAt(i);
                }
            }
            for (int i = 0; i < items.Count; i++)
            {
                string itemKey = key(items[i]);
                int index = -1;
                for (int j = 0; j < collection.Count && index < 0; j++)
                {
                    if (key(collection[j]) == itemKey)
                        index = j;
                }
                if (index < 0)
                {
                    collection.Insert(Math.Min(i, collection.Count), items[i]);
                    continue;
                }
                if (replaceMatches)
                    collection[index] = items[i];
                if (index != i && i < collection.Count)
                    collection.Move(index, i);
            }
        }
    }
}
