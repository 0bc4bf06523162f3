using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValues
{
    /// <summary>
    /// This tasks is used to provide all db's used by wiring members during call wiring.
    /// </summary>
    internal interface IValueDbBlocksSupplier
    {
        /// <summary>
        /// Supplies the specified V DB.
        /// </summary>
        /// <param name="supplyInfo">The supply information.</param>
        /// <param name="codedTree">The coded tree.</param>
        void Supply(ValueSupplyInfo supplyInfo, ICodedTree codedTree);
    }
}
