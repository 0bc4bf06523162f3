using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>A row of an address mapping and the name it is shown under.</summary>
    public class AddressMapItemEventArgs : EventArgs
    {
        public AddressMapItemEventArgs(IAddressMapItem item, string name)
        {
            Item = item;
            Name = name;
        }

        public IAddressMapItem Item { get; }

        public string Name { get; }
    }
}
