using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections;

namespace Siemens.Welrator.PlcLanguages.StatementTextEditor {
    /// <summary>
    /// A line is an indexable, enumerable sequence of segments; Count, the indexer and IndexOf all
    /// use the same order.
    /// </summary>
    public interface ISTXLine : ISTXObject, IEnumerable {
        int Count { get; }

        ISTXSegment this[int index] { get; }

        int IndexOf(ISTXSegment segment);

        /// <summary>
        /// Return the string presentation of the content of this ISTXLine object.
        /// </summary>
        /// <returns>The string presentation of the line content.</returns>
        string ToString();

        /// <summary>
        /// XML form of the whole line, next to the per-segment GetXml.
        /// </summary>
        string GetXml();
    }
}
