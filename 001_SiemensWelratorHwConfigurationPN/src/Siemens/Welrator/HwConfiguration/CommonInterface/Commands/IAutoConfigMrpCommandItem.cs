namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp;

    /// <summary>Configures one ring; the configured ring is there after a successful execution.</summary>
    public interface IAutoConfigMrpCommandItem : IBaseCommandItem
    {
        IMrpRing ConfiguredRing { get; }
    }
}
