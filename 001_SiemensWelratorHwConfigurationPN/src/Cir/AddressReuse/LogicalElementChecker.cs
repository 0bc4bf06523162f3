using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    using System.Linq;

    /// <summary>
    /// This class implements the logical element checker.
    /// </summary>
    /// ------------------------------------------------------------------------------
    /// <seealso cref="Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse.ILogicalElementChecker" />
    class LogicalElementChecker : ILogicalElementChecker
    {
        /// <summary>
        /// The address reuse checker helper.
        /// </summary>
        private readonly IAddressReuseCheckerHelper m_CheckerHelper;

        /// <summary>
        /// The address overlap checker.
        /// </summary>
        private readonly IAddressOverlapChecker m_AddressOverlapChecker;

        /// <summary>
        /// The slot reuse checker.
        /// </summary>
        private readonly ISlotReuseChecker m_SlotReuseChecker;

        /// <summary>
        /// The input addresses mapping.
        /// </summary>
        private readonly Dictionary<uint, ModuleId> m_InAddressList;

        /// <summary>
        /// The output addresses mapping.
        /// </summary>
        private readonly Dictionary<uint, ModuleId> m_OutAddressList;

        /// <summary>
        /// The used slots for a certain PROFINET device.
        /// </summary>
        private readonly Dictionary<SlotId, uint> m_UsedSlots;

        /// <summary>
        /// The error message logger.
        /// </summary>
        private readonly IErrorMessageLogger m_ErrorMessageLogger;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicalElementChecker"/> class.
        /// </summary>
        /// ------------------------------------------------------------------------------
        /// <param name="checkerHelper">
        /// The address reuse checker helper.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="addressOverlapChecker">
        /// The address overlap checker.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="slotReuseChecker">
        /// The slot reuse checker.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="inAddressList">
        /// The input addresses mapping.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="outAddressList">
        /// The output addresses mapping.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="usedSlots">
        /// The used slots for a certain PROFINET device.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="errorMessageLogger">
        /// The error message logger.
        /// </param>
        public LogicalElementChecker(
            IAddressReuseCheckerHelper checkerHelper,
            IAddressOverlapChecker addressOverlapChecker,
            ISlotReuseChecker slotReuseChecker,
            Dictionary<uint, ModuleId> inAddressList,
            Dictionary<uint, ModuleId> outAddressList,
            Dictionary<SlotId, uint> usedSlots,
            IErrorMessageLogger errorMessageLogger)
        {
            this.m_CheckerHelper = checkerHelper ?? throw new ArgumentNullException("checkerHelper");
            this.m_AddressOverlapChecker = addressOverlapChecker ?? throw new ArgumentNullException("addressOverlapChecker");
            this.m_SlotReuseChecker = slotReuseChecker ?? throw new ArgumentNullException("slotReuseChecker");
            this.m_InAddressList = inAddressList ?? throw new ArgumentNullException("inAddressList");
            this.m_OutAddressList = outAddressList ?? throw new ArgumentNullException("outAddressList");
            this.m_UsedSlots = usedSlots ?? throw new ArgumentNullException("usedSlots");
            this.m_ErrorMessageLogger = errorMessageLogger ?? throw new ArgumentNullException("errorMessageLogger");
        }

        /// <summary>
        /// Checks a logical element for address reuses.
        /// </summary>
        /// ------------------------------------------------------------------------------
        /// <param name="logicalElement">
        /// The core object of the logical element to check.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="ioSystemNumber">
        /// The number of IO system given logical element is assigned to.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="stationNumber">
        /// The number of station given logical element is assigned to.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="isProfinet">
        /// A value indicating whether given logical element is assigned to a PROFINET station or to PROFIBUS station.
        /// </param>
        /// ------------------------------------------------------------------------------
        /// <param name="moduleId">
        /// Optional parameter. Override module ID.
        /// </param>
        public void CheckLogicalElement(ICoreObject logicalElement, int ioSystemNumber, int stationNumber, bool isProfinet, ModuleId moduleId = null)
        {
            if (logicalElement == null)
            {
                throw new ArgumentNullException("logicalElement");
            }

            IEnumerable<IPropertyContainer> addresses = this.m_CheckerHelper.GetAllAddresses(logicalElement);
            if (!addresses.Any())
            {
                return;
            }

            IAttributeAccess attributeAccess = logicalElement.GetConfigObject().AttributeAccess;
            // A supplied module ID is used as given; otherwise isProfinet is passed for both flags
            // of GetModuleId.
            ModuleId curModuleId = moduleId ?? this.m_CheckerHelper.GetModuleId(logicalElement, attributeAccess, ioSystemNumber, stationNumber, isProfinet, isProfinet);

            IList<int> intersectionAddressesIonInput;
            IList<int> intersectionAddressesIonOutput;
            IList<int> intersectionAddressesProfinetInput;
            IList<int> intersectionAddressesProfinetOutput;
            // The overlap checker gets both address maps together with the module ID, so conflicts
            // are judged against every device checked before this one.
            this.m_AddressOverlapChecker.CheckAddressOverlap(
                addresses,
                curModuleId,
                this.m_InAddressList,
                this.m_OutAddressList,
                out intersectionAddressesIonInput,
                out intersectionAddressesIonOutput,
                out intersectionAddressesProfinetInput,
                out intersectionAddressesProfinetOutput);

            // Only input and output overlaps of the kind with a false last flag are logged here;
            // overlaps it returns in the PROFINET lists are ignored.
            if (intersectionAddressesIonInput.Count > 0)
            {
                this.m_ErrorMessageLogger.LogAddressReuseError(attributeAccess.ConfigObject, curModuleId, intersectionAddressesIonInput, true, false);
            }

            if (intersectionAddressesIonOutput.Count > 0)
            {
                this.m_ErrorMessageLogger.LogAddressReuseError(attributeAccess.ConfigObject, curModuleId, intersectionAddressesIonOutput, false, false);
            }

            if (this.m_SlotReuseChecker.HasReusedSlot(curModuleId, this.m_UsedSlots))
            {
                this.m_ErrorMessageLogger.LogSlotReuseError(attributeAccess.ConfigObject, curModuleId, false);
            }
        }
    }
}
