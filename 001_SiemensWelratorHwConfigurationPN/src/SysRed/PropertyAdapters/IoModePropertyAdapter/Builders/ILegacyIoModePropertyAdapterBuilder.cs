namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.PropertyAdapters.IoModePropertyAdapter.Builders
{
    /// <summary>Builds the IO mode property adapter of an interface the way it was built before forced redundancy levels.</summary>
    internal interface ILegacyIoModePropertyAdapterBuilder : IIoModePropertyAdapterBuilder
    {
    }
}
