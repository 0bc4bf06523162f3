namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.PcSystemConfigFile
{
    /// <summary>The memory layout of a block as the PC system's configuration file needs it.</summary>
    public interface IBlockLayoutProxy
    {
        /// <summary>The size of the block's volatile area.</summary>
        int VolatileSize { get; }
    }
}
