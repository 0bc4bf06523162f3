/*
 * Compiles an interface into ICompileMessage results, with flags for rebuilding all and resetting
 * extension memory. It also receives a new type-modified DateTime as a notification and lists the
 * IIECPLObject blocks it depends on.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services
{
    public interface IBlockInterfaceParallelCompileSupport
    {
        IEnumerable<ICompileMessage> CompileInterface(bool rebuildAll, bool resetExtensionMemory);

        void NotifyOmspTypeModifiedUpdated(DateTime newOmspTypeModified);

        IEnumerable<IIECPLObject> GetBlockDependencies();
    }
}
