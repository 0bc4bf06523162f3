/*
 * Adapts a PLC-language block memory layout to the hardware-configuration proxy interface by
 * forwarding the volatile area size on each read.
 */
namespace Siemens.Welrator.Lang.BlockHandling.Services.PcSystemConfigFile
{
    internal class BlockLayoutProxy : Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.PcSystemConfigFile.IBlockLayoutProxy
    {
        private readonly Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IBlockLayout BlockLayout;

        public BlockLayoutProxy(PlcLanguages.Public.BlockInterface.MemoryLayout.IBlockLayout bl) { BlockLayout = bl; }

        /// <summary>
        /// Read from the wrapped layout on every access, so the value is never cached here.
        /// </summary>
        public int VolatileSize => BlockLayout.VolatileAreaSize;
    }
}
