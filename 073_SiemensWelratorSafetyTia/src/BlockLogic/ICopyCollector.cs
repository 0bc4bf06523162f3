/*
 * A collector, created by its factory for one F-block, returns the list of F-blocks to copy for
 * that block.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.BlockLogic
{
    internal interface ICodedCopyCollector
    {
        IList<IFBlock> CollectBlocksToCopy();
    }

    internal interface ICodedCopyCollectorFactory
    {
        ICodedCopyCollector CreateCopyCollector(IFBlock fBlock);
    }
}
