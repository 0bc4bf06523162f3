using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Flx.Basics;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>The StandardCodeBlock class.</summary>
    internal class StandardCodeBlock : StandardBlock, ICodeBlockBase, IHasUnspecificCpu
    {
        /// <summary>Initializes a new instance of the StandardCodeBlock class.</summary>
        /// <param name="iecplBlock">The corresponding "Iecpl block" core object of a standard block.</param>
        /// <param name="blockData">Sub type data object related to the block.</param>
        public StandardCodeBlock(ICoreObject iecplBlock, BlockData blockData)
            : base(iecplBlock, blockData)
        {
        }
    }
}
