/*
 * Reuses the FDataBlock from the Blocks namespace without changes and adds only the
 * IHasUnspecificCpu and IHasFcpu interfaces to its type.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using FDataBlock = global::Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Blocks.Cores.FDataBlock;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class FArrayDataBlock : FDataBlock, IHasUnspecificCpu, IHasFcpu
    {
        /// <summary>
        /// Passes the core block object and its block data to the base constructor unchanged.
        /// </summary>
        public FArrayDataBlock(
            ICoreObject iecplBlock,
            BlockData blockData) : base(iecplBlock, blockData)
        {
        }
    }
}
