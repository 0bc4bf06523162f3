namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement._Interfaces
{
    /// <summary>Configures the MRP domain of a ring automatically.</summary>
    public interface IMrpDomainConfigurator
    {
        /// <summary>True when the ring was configured.</summary>
        bool AutoConfig();
    }
}
