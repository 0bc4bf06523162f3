namespace Siemens.Welrator.HwConfiguration.Connections.Block.Base
{
    /// <summary>
    /// The connection service of the hardware configuration (connections of a device and their end points).
    /// </summary>
    public interface IConnService
    {
        /// <summary>The links of the connections.</summary>
        IConnLinkModel ConnLinkModel { get; }

        Basics.Basics.IHwcnBasicsFacade HwcnBasicsFacade { get; }
    }
}
