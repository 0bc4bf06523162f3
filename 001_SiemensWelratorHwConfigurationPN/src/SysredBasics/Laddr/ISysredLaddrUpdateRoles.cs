/*
 * Contracts for updating L-address capabilities. A builder yields a decentral station, which is
 * walked through its head modules and their interface to each IO device connector. Each connector
 * reports whether it has an IO system and accepts a capability value. The calculator derives that
 * value from the IO system flag and a redundancy level. AdaptLaddrCapabilities is the
 * parameterless entry point.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Laddr
{

    internal interface ILaddressCapabilityHandler
    {
        void AdaptLaddrCapabilities();
    }

    internal interface IDecentralStationBuilder
    {
        IDecentralStation Build();
    }

    internal interface IDecentralStation
    {
        IEnumerable<IDecentralHeadModule> DecentralHeadmodules { get; }
    }

    internal interface IDecentralHeadModule
    {
        IDecentralInterface DecentralInterface { get; }
    }

    internal interface IDecentralInterface
    {
        IEnumerable<IIoDeviceConnector> IODeviceConnectors { get; }
    }

    /// <summary>
    /// This type is separate from the SRInfoCalculator IIoDeviceConnector of the same name, which
    /// is declared in another namespace.
    /// </summary>
    internal interface IIoDeviceConnector
    {
        bool HasIOSystem { get; }
        void SetLaddressCapability(ulong value);
    }

    internal interface ILAddressCapabilityCalculator
    {
        ulong GetLAddressCapabilityValue(bool hasIOSystem, RedundancyLevel redLevel);
    }
}
