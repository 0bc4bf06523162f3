namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp
{
    /// <summary>Role of a ring participant; it carries the raw value of the interface's PnMrpRole attribute.</summary>
    public enum MrpRole : uint
    {
    }
}
