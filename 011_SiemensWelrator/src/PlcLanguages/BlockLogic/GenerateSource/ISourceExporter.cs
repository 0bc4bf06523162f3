/*
 * Writes source text for a sequence of core objects, in the given order, to one file path.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal interface ISourceExporter
    {
        void ExportSourceText( IEnumerable<ICoreObject> sortedList, string filepath );
    }
}
