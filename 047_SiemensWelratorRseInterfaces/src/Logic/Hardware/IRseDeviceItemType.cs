using System;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    /// <summary>
    /// The type is described by a set of boolean flags backed by a 64-bit AttributeValue.
    /// </summary>
    public interface IRSEDeviceItemType
    {
        /// <summary>
        /// Returns true if the logical address of this device item refers to a single module,
        /// i.e. if it is uniquely connected with a component.
        /// </summary>
        Boolean AddressContainer { get; }

        /// <summary>
        /// The raw 64-bit attribute value that the flags and IsBitSet read.
        /// </summary>
        Int64 AttributeValue { get; }

        Boolean CP { get; }

        Boolean Cpu { get; }

        Boolean FM { get; }

        /// <summary>
        /// Headmodule is the only flag with a setter, so it can be changed after the type is built.
        /// </summary>
        Boolean Headmodule { get; set; }

        Boolean IM { get; }

        Boolean InterfaceSubmodule { get; }

        Boolean IOControllerDevice { get; }

        Boolean Master { get; }

        /// <summary>
        /// Returns true if this device item can have sub-modules
        /// </summary>
        Boolean DnnModule { get; }

        Boolean Port { get; }

        Boolean PS { get; }

        Boolean Rack { get; }

        Boolean Submodule { get; }

        /// <summary>
        /// Returns true if the logical address of this device item refers to a sub-sub-module,
        /// i.e. if it is uniquely connected with a sub-sub-component.
        /// </summary>
        Boolean SubSubmodule { get; }

        Boolean Virtual { get; }

        Boolean VirtualSlave { get; }

        /// <summary>
        /// Queries if our device item is of any of the given device types.
        /// </summary>
        /// <param name="types">the device item types which should be compared to our flags. May be a combination of individual device item types.</param>
        /// <returns>true iff at least one of types flags is set in our flags</returns>
        Boolean IsAnyTypeOf(IRSEDeviceItemType types);

        /// <summary>
        /// Queries if a flag bit which is set in the attribute value of a givenid 
        /// is also set in our attribute value.
        /// </summary>
        /// <param name="bitNumber">the number of the bit in the attribute value of the id</param>
        /// <returns>true iff the flag bit is also set in our attribute value</returns>
        Boolean IsBitSet(Int32 bitNumber);
    }
}
