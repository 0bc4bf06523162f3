/*
 * Declares a collector that yields compile unit data, possibly several entries, for one block
 * object.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    internal interface ICompileUnitDataCollector
    {
        IEnumerable<ICompileUnitData> Collect(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject block);
    }
}
