/*
 * Supplies the facts SystemRedundancyInfoDataFactory uses to choose a strategy. These are the
 * controller interfaces assigned to a device interface, their MRP roles and MRP domain ids, and
 * whether the first controller's CPU supports the extended calculation. The list methods return
 * one entry per input interface, in input order.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.Default
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.Abstraction;

    internal class DefaultSysRedInfoInputParameterCollector : ISysRedInfoInputParameterCollector
    {
        public bool IsCpuSupportsExtendedMtotCalculation(ICoreObject deviceInterface)
        {
            if (deviceInterface == null)
            {
                throw new ArgumentNullException(nameof(deviceInterface));
            }

            // Only the first assigned controller interface is checked, and First() throws when
            // there is none. The attribute defaults to false.
            return Utility.GetAttribute<bool>(GetAssignedInterfaces(deviceInterface).First().GetParent().GetConfigObject(), "PnIoIsExtendedMtotCalculationSupported", false);
        }

        public IList<ICoreObject> GetAssignedInterfaces(ICoreObject deviceInterface)
        {
            if (deviceInterface == null)
            {
                throw new ArgumentNullException(nameof(deviceInterface));
            }

            return NavigationUtilities.GetControllerInterfacesOfDeviceInterface(deviceInterface);
        }

        public IList<PnMrpRole> GetAllControllerMrpRoles(IList<ICoreObject> assignedInterfaces)
        {
            if (assignedInterfaces == null)
            {
                throw new ArgumentNullException(nameof(assignedInterfaces));
            }

            var roles = new List<PnMrpRole>();
            assignedInterfaces.ForEach(ai =>
            {
                // A missing PnMrpRole attribute is read as 0 and then cast to PnMrpRole.
                var mrpRole = (PnMrpRole)Utility.GetAttribute<uint>(ai.GetConfigObject(), "PnMrpRole", 0);
                roles.Add(mrpRole);
            });

            return roles;
        }

        public IList<ObjectId> GetAllControllerMrpDomainIds(IList<ICoreObject> assignedInterfaces)
        {
            var objectIds = new List<ObjectId>();
            assignedInterfaces.ForEach(ci =>
            {
                var mRPDomainsOfInterface = DomainManagementUtility.GetDomainsOfTypeFromInterface(ci, PnDomainType.Mrp);
                // Takes the id of the first MRP domain of each interface; First() throws for an
                // interface that has no MRP domain.
                objectIds.Add(mRPDomainsOfInterface.First().Value.Id);
            });

            return objectIds;
        }
    }
}
