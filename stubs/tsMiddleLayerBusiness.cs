// Stand-in for the host's business middle layer: filterable sets of persistent objects and the
// iterators that walk them.
using System.Collections;
using tsMiddleLayer;

namespace tsMiddleLayerBusiness
{
    public interface ISupportFiltering
    {
        FilterItemCollection Filter { get; set; }
    }

    /// <summary>Whether Begin found any object.</summary>
    public enum BeginEndResult
    {
        berEmpty,
        berFound
    }

    /// <summary>Walks the set's objects.</summary>
    public interface IPersistentObjectIterator : IEnumerator
    {
    }

    public interface IPersistentObjectSet
    {
        IPersistentObjectIterator Begin(out BeginEndResult result);
    }
}
