namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl.PcSystemConfigFile
{
    /// <summary>The memory layout of a block's interface as the PC system's configuration file needs it.</summary>
    public interface IBlockMemoryLayoutProxy
    {
        IBlockLayoutProxy BlockLayoutProxy { get; }
    }
}
