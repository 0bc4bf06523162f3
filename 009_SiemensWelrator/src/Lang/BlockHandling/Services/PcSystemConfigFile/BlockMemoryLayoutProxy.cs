/*
 * Wraps a PLC-language block memory layout for the hardware-configuration side and exposes its
 * block layout through a BlockLayoutProxy that the constructor builds once.
 */
namespace Siemens.Welrator.Lang.BlockHandling.Services.PcSystemConfigFile
{
    internal class BlockMemoryLayoutProxy : Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.PcSystemConfigFile.IBlockMemoryLayoutProxy
    {
        private readonly Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IBlockMemoryLayout BlockMemoryLayout;

        public BlockMemoryLayoutProxy(PlcLanguages.Public.BlockInterface.MemoryLayout.IBlockMemoryLayout bml)
        {
            BlockMemoryLayout = bml;
            // Built once from the Block at construction, so this proxy keeps that Block even if
            // the memory layout later returns a different one.
            this.BlockLayoutProxy = new BlockLayoutProxy(BlockMemoryLayout.Block);
        }

        public Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.PcSystemConfigFile.IBlockLayoutProxy BlockLayoutProxy { get; }
    }
}
