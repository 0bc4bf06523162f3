/*
 * Immutable result of a search: a left and a right index of type T, plus a flag that is false by
 * default and tells whether the element was found.
 */
namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal readonly struct BinarySearchResult<T>
    {
        public T LeftIndex {get;}

        public T RightIndex {get;}

        public bool FoundElement {get;}

        public BinarySearchResult(T leftIndex, T rightIndex, bool foundElement = false)
        {
            LeftIndex = leftIndex;
            RightIndex = rightIndex;
            FoundElement = foundElement;
        }
    }
}
