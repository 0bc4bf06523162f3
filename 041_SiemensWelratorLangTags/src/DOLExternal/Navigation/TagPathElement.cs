using System;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Navigation
{
    /// <summary>
    /// Each path element in the result of <see cref="ITagPath.Path"/> can be made of
    /// an element itself (e.g. "structChild"), <b>or</b>: an element name plus array indices.
    /// </summary>
    public struct TagPathElement
    {
        /// <summary>
        /// Gets/sets the name of the tag's path element.
        /// </summary>
        public string Element { get; set; }

        /// <summary>
        /// Gets/sets the indicidual array indices for array elements (one per array dimension).
        /// This is <code>null</code> for non-array elements. 
        /// </summary>
        public int[] Indices { get; set; }

        /// <summary>
        /// Display form of the element with its indices. Example: Element "arr" with indices 1 and
        /// 2 gives "arr[1,2]"; null or empty indices give just "arr".
        /// </summary>
        public string Name
        {
            get
            {
                string indicesPart = string.Empty;
                if (Indices?.Length > 0)
                {
                    indicesPart = "[" + string.Join(",", Indices) + "]";
                }
                return Element + indicesPart;
            }
        }

        public TagPathElement(string element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            Element = element;
            Indices = null;
        }

        /// <summary>
        /// An empty params call passes an empty array, not null; Name treats both the same way.
        /// </summary>
        public TagPathElement(string element, params int[] indices)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            Element = element;
            Indices = indices;
        }
    }
}
