/*
 * Sets the objects to compare by id, optionally with strings, and returns a non-generic enumerable
 * of elements.
 */
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    public interface ICompareControl
    {
        void SetComparisonObjects(List<int> comparisonObjectIds, List<string> comparisonStrings = null);
        IEnumerable GetElementsEnumerator();
    }
}
