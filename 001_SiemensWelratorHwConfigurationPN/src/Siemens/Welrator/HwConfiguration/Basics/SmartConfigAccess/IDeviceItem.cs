using System.Collections;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess
{
    /// <summary>A device item (module, submodule, interface) as the smart configuration access gives it.</summary>
    public interface IDeviceItem : IConfigObject
    {
        /// <summary>The device item it is plugged in, or null.</summary>
        IDeviceItem Container { get; }

        /// <summary>Its nodes (<see cref="INode"/>), through which it is connected to subnets.</summary>
        IList Nodes { get; }

        /// <summary>The device items plugged in it.</summary>
        IList SubDeviceItems { get; }

        /// <summary>The connector of the distributed IO (its IO device's connector to an IO system), or null.</summary>
        IConfigBase DistributedIOConnector { get; }

        /// <summary>The id of its core object, as text.</summary>
        string UniqueId { get; }

        /// <summary>Creates a direct data exchange between the publisher and the consumer over the subnet.</summary>
        IDirectDataExchange CreateDirectDataExchange(IDeviceItem publisher, IDeviceItem consumer, ISubnet subnet, IDeviceItem deviceItemContext, IConfigBase viewContext);
    }
}
