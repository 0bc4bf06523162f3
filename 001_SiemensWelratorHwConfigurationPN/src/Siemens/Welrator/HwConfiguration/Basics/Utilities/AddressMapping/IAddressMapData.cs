namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The rows an address mapping grid shows, as a client controller fills them.
    /// </summary>
    public interface IAddressMapData
    {
        void Clear();

        void Add(IAddressMapItem item);
    }
}
