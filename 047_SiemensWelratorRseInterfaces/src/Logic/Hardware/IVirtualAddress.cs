/*
 * Exposes a virtual hardware address as read-only values: address, address info, DNN id and
 * physical node type.
 */
using Siemens.Automation.Basics;
namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    /// <summary>
    /// Defines an VirtualAddress ...
    /// </summary>
    public interface IVirtualAddress
    {
        ulong Address { get; }
        ulong AddressInfo { get; }
        uint DnnId { get; }
        RSEPhysicalAddressNodeType NodeType { get; }
        string ToString();
    }
}
