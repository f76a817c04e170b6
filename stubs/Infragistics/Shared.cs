// Working replacement for the Infragistics keyed object base class, written for this program; not the vendor's code.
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
}
