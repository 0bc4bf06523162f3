namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.IoModePropertyAdapter.Builders
{
    /// <summary>Builds the IO mode property adapter of an interface whose redundancy level is forced.</summary>
    internal interface IForcedRedundancyLevelIoModePropertyAdapterBuilder : IIoModePropertyAdapterBuilder
    {
    }
}
