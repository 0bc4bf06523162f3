// Stands in for the host framework's Siemens.Automation.DomainModel interface IControllerTarget, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public interface IControllerTarget : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        /// <summary>The version of the checksum over a member's local ids the controller computes (1: members hidden from HMI count 0).</summary>
        int LocalIdentifierCrcVersion { get; }
        /// <summary>The scope the controller's addresses are given in.</summary>
        string AddressScope { get; }
        /// <summary>The target (address space) the controller's addresses are given in.</summary>
        string AddressTarget { get; }
        /// <summary>The highest local id used so far, by address range (uint values).</summary>
        System.Collections.IDictionary MaxUsedLidForRange { get; }
    }
}
