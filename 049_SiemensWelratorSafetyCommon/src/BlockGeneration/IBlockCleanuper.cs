using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    /// <summary>
    /// Cleans up the passed block (e.g. deletes all statements or the whole content)
    /// </summary>
    internal interface IBlockCleanuper
    {
        /// <summary>
        /// Changes the block in place; what is kept depends on the chosen strategy.
        /// </summary>
        void Cleanup(IFBlock blockToCleanup);
    }
}
