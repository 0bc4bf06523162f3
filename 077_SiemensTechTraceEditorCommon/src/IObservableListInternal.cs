/*
 * Adds bulk adding and removing of element sequences to IObservableList for internal callers;
 * elements must be reference types.
 */
using System.Collections.Generic;
using Siemens.TechTrace.Editor.Interfaces;

namespace Siemens.TechTrace.Editor.Common
{
    internal interface IObservableListInternal<TElement> : IObservableList<TElement> where TElement : class
    {
        void AddRange(IEnumerable<TElement> elements);
        void RemoveRange(IEnumerable<TElement> elements);
    }
}
