using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Platform.DOLExternal.Navigation
{
    /// <summary>
    /// Walks the items of one kind that a document holds (a compare entity's document hands it out by item type; 064's
    /// NVT document signature supplement reads the named value types of a document so).
    /// </summary>
    public interface INavigator<out T>
    {
        /// <summary>The document's items of this navigator's kind.</summary>
        IEnumerable<T> GetItems();
    }
}
