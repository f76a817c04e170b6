// Working replacement for the Infragistics keyed object base class, written for this program; not the vendor's code.
using System.Collections.ObjectModel;

namespace Infragistics.Shared
{
    /// <summary>An object found by its key in a collection (tree nodes, tools, panes).</summary>
    public abstract class KeyedSubObjectBase
    {
        protected KeyedSubObjectBase(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    /// <summary>A list of keyed objects that is also read by key (null when no item has it).</summary>
    public class KeyedList<T> : Collection<T> where T : KeyedSubObjectBase
    {
        public T this[string key]
        {
            get
            {
                foreach (T item in this)
                    if (item.Key == key)
                        return item;
                return null;
            }
        }
    }
}
