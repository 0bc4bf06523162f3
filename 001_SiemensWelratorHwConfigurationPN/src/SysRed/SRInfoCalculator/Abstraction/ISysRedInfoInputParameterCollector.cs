/*
 * Contract for gathering the inputs of the SR info calculation: whether the CPU supports the
 * extended Mtot calculation, the interfaces assigned to a device interface, and the MRP roles and
 * MRP domain ids of their controllers.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator.Abstraction
{
    internal interface ISysRedInfoInputParameterCollector
    {
        bool IsCpuSupportsExtendedMtotCalculation(ICoreObject deviceInterface);

        IList<ICoreObject> GetAssignedInterfaces(ICoreObject deviceInterface);

        /// <summary>
        /// Its input has the same type that GetAssignedInterfaces returns.
        /// </summary>
        IList<PnMrpRole> GetAllControllerMrpRoles(IList<ICoreObject> assignedInterfaces);

        IList<ObjectId> GetAllControllerMrpDomainIds(IList<ICoreObject> assignedInterfaces);
    }
}
