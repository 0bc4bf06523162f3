namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Welrator.HwConfiguration.PNFunctions;

    /// <summary>Checks the redundancy level of one interface submodule; the level is there after execution.</summary>
    public interface ICheckRedundancyLevelCommandItem : IBaseCommandItem
    {
        RedundancyLevel RedundancyLevel { get; }
    }
}
