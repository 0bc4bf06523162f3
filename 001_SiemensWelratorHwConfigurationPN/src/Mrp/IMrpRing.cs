namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp
{
    /// <summary>A ring of a subnet's media redundancy: its name, the MRP domain it belongs to and its id.</summary>
    public interface IMrpRing
    {
        string Name { get; }

        string MrpDomainName { get; }

        int Id { get; }
    }
}
