namespace Siemens.Welrator.HwConfiguration.Common
{
    /// <summary>
    /// The handler of the MRP instances of an interface, as the domain management hands it out; its
    /// members are those of IMrpInstanceHelperInternal.
    /// </summary>
    public interface IMrpInstanceHelper
    {
    }
}
