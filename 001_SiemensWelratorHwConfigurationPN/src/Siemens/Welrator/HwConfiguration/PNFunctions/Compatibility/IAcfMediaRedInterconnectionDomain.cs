namespace Siemens.Welrator.HwConfiguration.PNFunctions.Compatibility
{
    /// <summary>
    /// Marks the ACF of an MRP interconnection domain, by which a domain object's ACF manager finds it.
    /// </summary>
    public interface IAcfMediaRedInterconnectionDomain
    {
    }
}
