/*
 * Declares checks of a proposed MRP or sync domain name against a given subnet, each answering
 * with a plain yes or no.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Checks names and assignments of domains.</summary>
    public interface IDomainValidator
    {
        bool ValidateMrpDomainName(ICoreObject subnet, string name);

        bool ValidateSyncDomainName(ICoreObject subnet, string name);
    }
}
