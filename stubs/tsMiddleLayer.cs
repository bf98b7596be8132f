// Stand-in for the host's middle layer: name/value pairs, and the filter items that a container
// applies (see ABBusinessLayer.ContactContainerClass).
using System.Collections;
using System.Collections.Generic;

namespace tsMiddleLayer
{
    public interface Pair
    {
        string Name { get; set; }
        object Value { get; set; }
    }

    public class PairClass : Pair
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public interface PairCollection : IEnumerable
    {
        void Add(Pair pair);
    }

    public class PairCollectionClass : List<Pair>, PairCollection
    {
    }

    public enum FilterItemJoinType
    {
        ejtNone,
        ejtAnd,
        ejtOr
    }

    public enum FilterOperation
    {
        ftEqualTo
    }

    public interface FilterItem
    {
        FilterItemJoinType JoinType { get; set; }
        string PropertyName { get; set; }
        FilterOperation Operation { get; set; }
        object Value { get; set; }
    }

    public class FilterItemClass : FilterItem
    {
        public FilterItemJoinType JoinType { get; set; }
        public string PropertyName { get; set; }
        public FilterOperation Operation { get; set; }
        public object Value { get; set; }
    }

    public interface FilterItemCollection : IEnumerable
    {
        void Add(FilterItem item);
    }

    public class FilterItemCollectionClass : List<FilterItem>, FilterItemCollection
    {
    }
}
