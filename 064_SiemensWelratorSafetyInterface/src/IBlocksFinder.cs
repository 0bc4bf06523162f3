/*
 * Declares block lookups on a failsafe CPU. Several searches return dictionaries keyed by string
 * and are narrowed by block class or runtime group. Other members get the main safety block and
 * the communication blocks, and produce or check block names.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    [DlcServiceId("Siemens.Simatic.Safety.Core.BlocksFinder")]
    public interface IBlocksFinder
    {
        string GetInstanceName(IFCpu cpu, string obSubtype);

        /// <summary>
        /// Returns F-blocks of the given class for one runtime group, while the standard-block
        /// searches take no runtime group.
        /// </summary>
        Dictionary<string, IFBlock> FindFailsafeBlocksByType(IFCpu cpu, BlockClass blockType, IFRuntimegroup runtimeGroup);
        Dictionary<string, IStandardBlock> FindAllValidStandardBlocks(IFCpu cpu);
        Dictionary<string, IStandardBlock> FindStandardBlocksByType(IFCpu cpu, BlockClass blockType);
        Dictionary<string, IFBlock> FindAllValidMainSafetyBlocks(IFCpu cpu, IFRuntimegroup runtimeGroup);
        Dictionary<string, IFBlock> FindValidIDBBlocks(IFFunctionBlock functionBlock, IFRuntimegroup excludeRtgInstanceDataBlock);

        IFBlock GetMainSafety(IFCpu cpu, IFRuntimegroup runtimegroup);

        IList<IFSharedDataBlock> FindAllValidCommunicationBlocks(IFCpu cpu, IFRuntimegroup runtimegroup);
        bool IsBlockNameUnique(IFCpu fCpu, string blockName, BlockClass blockType, TRefBehaviour trefBehavior);
        /// <summary>
        /// Takes a BlockNameTemplate rather than a finished name and returns a string;
        /// IsBlockNameUnique checks a given name with the same CPU, block class and TRefBehaviour
        /// arguments.
        /// </summary>
        string FindUniqueBlockName(BlockNameTemplate template, IFCpu cpu, BlockClass blockType, TRefBehaviour tRefBehavior);
    }
}
