/*
 * Public indexable, enumerable collection with Count and FreeResources, the same shape as
 * IDataCollection but fixed to ISolution.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    public interface ISolutionCollection : IEnumerable<ISolution>
    {
        int Count { get; }
        ISolution this[int index] { get; }
        void FreeResources();
    }
}
