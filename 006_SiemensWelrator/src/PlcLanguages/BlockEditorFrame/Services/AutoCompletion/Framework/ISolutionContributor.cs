/*
 * Can be enumerated as ISolution entries directly and also exposes them as an ISolutionCollection.
 * Filter takes a NameObjectCollection context and the text, with a Success flag and FreeResources
 * beside it.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    public interface ISolutionContributor : IEnumerable<ISolution>
    {
        ISolutionCollection Solutions { get; }
        bool Success { get; }
        void Filter(NameObjectCollection context, string text);
        void FreeResources();
    }
}
