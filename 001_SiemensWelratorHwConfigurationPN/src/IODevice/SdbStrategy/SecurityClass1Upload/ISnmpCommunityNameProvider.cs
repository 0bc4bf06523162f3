/*
 * Reads an SNMP community name from a head module's backpack, selected by backpack id.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy.SecurityClass1Upload
{
    using Siemens.Automation.ObjectFrame;
    internal interface ISnmpCommunityNameProvider
    {
        string GetSnmpCommunityNameFromBackPack(ICoreObject headModuleObject, string snmpCommunityNameBackPackId);
    }
}
