/*
 * Internal collection of TData that can be enumerated and indexed, with a Count and a
 * FreeResources method.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    internal interface IDataCollection<TData> : IEnumerable<TData>
    {
        int Count { get; }
        TData this[int index] { get; }
        void FreeResources();
    }
}
