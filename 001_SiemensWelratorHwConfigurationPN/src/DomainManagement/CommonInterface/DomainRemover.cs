using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using PnDomainType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnDomainType;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
	/// <summary>
	/// Common entry point for remove tasks MRP domains.
	/// </summary>
	public class DomainRemover : IDomainRemover
	{
		/// <summary>
		/// Removes a MRP domain with all their assignments.
		/// </summary>
		/// <param name="mrpDomain">The MRP domain you want to delete.</param>
		/// <returns>A result state.</returns>
		public CommandReturnCodes DeleteMrpDomain(ICoreObject mrpDomain)
		{
			// Both delete methods build the same command chain and differ only in the PnDomainType
			// passed. Nothing here checks that this type matches the object handed in.
			DomainCommandTargetBLAspect commandTargetBlAspect = new DomainCommandTargetBLAspect(mrpDomain.GetConfigObject(), new DomainCommandTarget(null), PnDomainType.MrpDomain);
			DeleteDomainCommandBLAspect deleteDomainCommandBlAspect = new DeleteDomainCommandBLAspect(commandTargetBlAspect);
			return deleteDomainCommandBlAspect.DeleteDomain();
		}

		/// <summary>
		/// Removes a sync domain with all their assignments.
		/// </summary>
		/// <param name="syncDomain">The sync domain you want to delete.</param>
		/// <returns>A result state.</returns>
		public CommandReturnCodes DeleteSyncDomain(ICoreObject syncDomain)
		{
			// This is the same chain as the MRP delete, using the sync domain type. The result
			// code comes straight from DeleteDomain.
			DomainCommandTargetBLAspect commandTargetBlAspect = new DomainCommandTargetBLAspect(syncDomain.GetConfigObject(), new DomainCommandTarget(null), PnDomainType.SyncDomain);
			DeleteDomainCommandBLAspect deleteDomainCommandBlAspect = new DeleteDomainCommandBLAspect(commandTargetBlAspect);
			return deleteDomainCommandBlAspect.DeleteDomain();
		}
	}
}
