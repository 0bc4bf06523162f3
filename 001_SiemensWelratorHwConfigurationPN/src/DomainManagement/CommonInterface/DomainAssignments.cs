using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.SysRed;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
	/// <summary>
	/// Common entry point for assignment of domain participants aka domain assignment target object (e.g interface submodules).
	/// </summary>
	public class DomainAssignments : IDomainAssignments
	{
		/// <summary>
		/// You give one interface submodule (must not be null) to become part of a MRP domain.
		/// </summary>
		/// <param name="interfaceSubmodule"></param>
		/// <param name="domain"></param>
		/// <returns>False if not possible, true otherwise.</returns>
		/// <exception cref="ArgumentNullException">interfaceSubmodule, domain</exception>
		public bool AddParticipantToMrpDomain(ICoreObject interfaceSubmodule, ICoreObject domain)
		{
			if (interfaceSubmodule == null)
			{
				throw new ArgumentNullException(@"interfaceSubmodule");
			}
			if (domain == null)
			{
				throw new ArgumentNullException(@"domain");
			}
			// The submodule itself is added first; if that fails, the redundant partner is never
			// touched and nothing needs undoing.
			AddParticipantToMrpDomainBlAspect participantToDomainBlAspect = new AddParticipantToMrpDomainBlAspect(interfaceSubmodule, new ConfigObjectGetter());
			if (!participantToDomainBlAspect.AddInterfaceSubmodule(domain))
			{
				return false;
			}
			
			// Redundancy cares
			return SyncRedundancyMRPDomains(interfaceSubmodule, domain);
		}

		/// <summary>
		/// Copies an MRP assignment to the redundant partner device's interface submodules on the
		/// same subnet. It returns true when there is nothing to copy: no parent, no partner, or a
		/// partner without interfaces.
		/// </summary>
		private bool SyncRedundancyMRPDomains(ICoreObject interfaceSubmodule, ICoreObject domain)
		{
			ICoreObject device = interfaceSubmodule.GetParent();
			if (device == null)
			{
				return true;
			}

			ICoreObject redundantPartner = GetRedundantPartner(device);
			
			if (redundantPartner == null)
			{
				return true;
			}

			using (ICoreObjectCollection interfaceSubmodules = NavigationUtilities.GetInterfaceSubmodules(redundantPartner))
			{
				if (interfaceSubmodules == null || interfaceSubmodules.Count == 0)
				{
					return true;
				}

				DifferentMrpDomainSupportedFactory factory = new DifferentMrpDomainSupportedFactory();
				// When multiple MRP domains are supported, the two sides of the pair may sit in
				// different domains, so nothing is copied. For a device submodule, this flag is
				// read from its IO controller.
				if (factory.GetDifferentMrpDomainSupported(interfaceSubmodule.GetConfigObject()).IsDifferentMrpDomainSupported() == true)
				{
					return true;
				}
				ICoreObject subnet = NavigationUtilities.GetSubnetOfInterface(interfaceSubmodule);
				bool success = true;
				// The loop continues after a failure, so additions that succeeded stay in place.
				// The result is false if any single addition failed.
				foreach (ICoreObject redundantInterfaceSubmodule in interfaceSubmodules)
				{
					ICoreObject subnetOfRedundantInterface = NavigationUtilities.GetSubnetOfInterface(redundantInterfaceSubmodule);
					// This is reference comparison. If neither interface is on a subnet, both
					// sides are null, compare equal, and the partner interface is still added.
					if (subnet == subnetOfRedundantInterface)
					{
						AddParticipantToMrpDomainBlAspect blAspect =
							new AddParticipantToMrpDomainBlAspect(redundantInterfaceSubmodule, new ConfigObjectGetter());
						if (!blAspect.AddInterfaceSubmodule(domain))
						{
							success = false;
						}
					}
				}

				return success;
			}
		}

		/// <summary>
		/// You give one interface submodule (must not be null) to become part of a sync domain.
		/// </summary>
		/// <param name="interfaceSubmodule"></param>
		/// <param name="domain"></param>
		/// <returns>False if not possible, true otherwise.</returns>
		public bool AddInterfaceSubmoduleToSyncDomain(ICoreObject interfaceSubmodule, ICoreObject domain)
		{
			// Unlike the MRP path, there is no null check here and nothing is copied to a
			// redundant partner.
			AddnterfaceSubmoduleToSyncDomainBLAspect participantToDomainBlAspect = new AddnterfaceSubmoduleToSyncDomainBLAspect(interfaceSubmodule, new ConfigObjectGetter());
			return participantToDomainBlAspect.AddInterfaceSubmodule(domain);
		}

		/// <summary>
		/// Assigns a whole IO system to a sync domain.
		/// </summary>
		/// <param name="ioSystem">IO system.</param>
		/// <param name="domain">Sync domain.</param>
		/// <returns>False if not possible, true otherwise.</returns>
		public bool AddIOSystemToSyncDomain(ICoreObject ioSystem, ICoreObject domain)
		{
			AddIOSystemToSyncDomainBLAspect ioSystemToSyncDomainBlAspect = new AddIOSystemToSyncDomainBLAspect(ioSystem, new ConfigObjectGetter());
			return ioSystemToSyncDomainBlAspect.AddIoSystem(domain);
		}

		private ICoreObject GetRedundantPartner(ICoreObject coreObject)
		{
			// RedundantPartner is checked first and LeadingRedundantPartner only when it is
			// absent. Either link counts as the partner.
			return coreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner) ?? coreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
		}
	}
}
