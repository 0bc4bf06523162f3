using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
using PnDomainType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnDomainType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
	/// <summary>
	/// Common entry point for validation of domain names.
	/// </summary>
	public class DomainValidator : IDomainValidator
	{
        /// <summary>
        /// You give the name of the MRP domain you want to create.
        /// </summary>
        /// <param name="subnet">The subnet in which the domain will be created.</param>
        /// <param name="name">The name of the domain to check.</param>
        /// <returns>True if the name is valid; false otherwise.</returns>         
        public bool ValidateMrpDomainName(ICoreObject subnet, string name)
        {
            // One validator class serves both domain kinds. The domain type passed is the only
            // difference between the two checks.
            DomainNameValidatorBLAspect blAspect = new DomainNameValidatorBLAspect(subnet, PnDomainType.MrpDomain);
            // From this entry point the four trailing arguments are always null; only the name is
            // supplied.
            return blAspect.ValidateDomainName(name, null, null, null, null);
        }

        /// <summary>       
        /// You give the name of the Sync domain you want to create.
        /// </summary>
        /// <param name="subnet">The subnet in which the domain will be created.</param>
        /// <param name="name">The name of the domain to check.</param>
        /// <returns>True if the name is valid; false otherwise.</returns>        
        public bool ValidateSyncDomainName(ICoreObject subnet, string name)
        {
            // This is the same check as for MRP names, with the sync domain type.
            DomainNameValidatorBLAspect blAspect = new DomainNameValidatorBLAspect(subnet, PnDomainType.SyncDomain);
            return blAspect.ValidateDomainName(name, null, null, null, null);
        }
	}
}
