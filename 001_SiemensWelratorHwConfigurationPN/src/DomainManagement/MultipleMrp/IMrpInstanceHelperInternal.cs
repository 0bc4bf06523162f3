using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Common;
using Siemens.Welrator.HwConfiguration.Principal.Basics.Actions.DataTransfer.Description;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp
{
    /// <summary>
    /// the handler for single and multipla manager functionality
    /// </summary>
    interface IMrpInstanceHelperInternal : IMrpInstanceHelper
    {
        /// <summary>
        /// returned the number of this mrp instance
        /// </summary>
        int GetMrpInstanceNumber(ICoreObject mrpInstance);
        /// <summary>
        /// returns the mrp role of this mrp instance
        /// </summary>
        PnMrpRole GetMultipleRole(ICoreObject mrpInstance);
        /// <summary>
        /// return all mrp roles that are supported for this mrp instance
        /// </summary>
        IList<PnMrpRole> GetSupportedMrpRoles(ICoreObject mrpInstance);
        /// <summary>
        /// sets the mrp role for this instance
        /// </summary>
        void SetMrpRole(PnMrpRole mrpRole, ICoreObject interfaceSubmodule, int mrpInstanceNumber);
        /// <summary>
        /// returns the selected interface subports of this mrp instance
        /// </summary>
        IEnumerable<ICoreObject> GetSelectedPorts(ICoreObject mrpInstance);
        /// <summary>
        /// Gets a value indicating whether diagnostic interrupts are enabled.
        /// </summary>
        bool GetMrpDiagnosis(ICoreObject interfaceSubmodule, int mrpInstanceNumber);
        /// <summary>
        /// Enables or disables diagnostic interrupts.
        /// </summary>
        void SetMrpDiagnosis(ICoreObject interfaceSubmodule, int mrpInstanceNumber, bool value);
    }
}
