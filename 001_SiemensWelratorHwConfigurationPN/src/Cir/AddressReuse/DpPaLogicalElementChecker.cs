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
    /// This class implements the logical element checker for DP/PA Link.
    /// </summary>
    /// ------------------------------------------------------------------------------
    /// <seealso cref="Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse.ILogicalElementChecker" />
    class DpPaLogicalElementChecker : ILogicalElementChecker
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
        /// The slot number base.
        /// </summary>
        private readonly uint m_SlotNumberBase;

        /// <summary>
        /// Initializes a new instance of the <see cref="DpPaLogicalElementChecker"/> class.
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
        /// ------------------------------------------------------------------------------
        /// <param name="slotNumberBase">
        /// The slot number base.
        /// </param>
        public DpPaLogicalElementChecker(
            IAddressReuseCheckerHelper checkerHelper,
            IAddressOverlapChecker addressOverlapChecker,
            ISlotReuseChecker slotReuseChecker,
            Dictionary<uint, ModuleId> inAddressList,
            Dictionary<uint, ModuleId> outAddressList,
            Dictionary<SlotId, uint> usedSlots,
            IErrorMessageLogger errorMessageLogger,
            uint slotNumberBase)
        {
            this.m_CheckerHelper = checkerHelper ?? throw new ArgumentNullException("checkerHelper");
            this.m_AddressOverlapChecker = addressOverlapChecker ?? throw new ArgumentNullException("addressOverlapChecker");
            this.m_SlotReuseChecker = slotReuseChecker ?? throw new ArgumentNullException("slotReuseChecker");
            this.m_InAddressList = inAddressList ?? throw new ArgumentNullException("inAddressList");
            this.m_OutAddressList = outAddressList ?? throw new ArgumentNullException("outAddressList");
            this.m_UsedSlots = usedSlots ?? throw new ArgumentNullException("usedSlots");
            this.m_ErrorMessageLogger = errorMessageLogger ?? throw new ArgumentNullException("errorMessageLogger");
            // The base is added to this checker's slot numbering so modules of several slaves on
            // one DP/PA-Link get distinct slot numbers.
            this.m_SlotNumberBase = slotNumberBase;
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
            // An element without addresses is neither checked nor collected, and it cannot raise a
            // slot error either.
            if (!addresses.Any())
            {
                return;
            }

            IAttributeAccess attributeAccess = logicalElement.GetConfigObject().AttributeAccess;
            // The override module ID and isProfinet are ignored; the ID is always built for a
            // linked slave using the slot base.
            ModuleId curModuleId = this.m_CheckerHelper.GetModuleIdForLinkedSlave(
                    logicalElement,
                    attributeAccess,
                    ioSystemNumber,
                    stationNumber,
                    false,
                    false,
                    this.m_SlotNumberBase);

            IList<int> intersectionAddressesIonInput;
            IList<int> intersectionAddressesIonOutput;
            IList<int> intersectionAddressesProfinetInput;
            IList<int> intersectionAddressesProfinetOutput;
            this.m_AddressOverlapChecker.CheckAddressOverlap(
                addresses,
                curModuleId,
                this.m_InAddressList,
                this.m_OutAddressList,
                out intersectionAddressesIonInput,
                out intersectionAddressesIonOutput,
                out intersectionAddressesProfinetInput,
                out intersectionAddressesProfinetOutput);

            // Unlike the plain checker, PROFINET overlaps are also logged here; the last argument
            // marks them as PROFINET.
            if (intersectionAddressesProfinetInput.Any())
            {
                this.m_ErrorMessageLogger.LogAddressReuseError(
                    attributeAccess.ConfigObject,
                    curModuleId,
                    intersectionAddressesProfinetInput,
                    true,
                    true);
            }

            if (intersectionAddressesProfinetOutput.Any())
            {
                this.m_ErrorMessageLogger.LogAddressReuseError(
                    attributeAccess.ConfigObject,
                    curModuleId,
                    intersectionAddressesProfinetOutput,
                    false,
                    true);
            }

            if (intersectionAddressesIonInput.Any())
            {
                this.m_ErrorMessageLogger.LogAddressReuseError(
                    attributeAccess.ConfigObject,
                    curModuleId,
                    intersectionAddressesIonInput,
                    true,
                    false);
            }

            if (intersectionAddressesIonOutput.Any())
            {
                this.m_ErrorMessageLogger.LogAddressReuseError(
                    attributeAccess.ConfigObject,
                    curModuleId,
                    intersectionAddressesIonOutput,
                    false,
                    false);
            }

            // True is passed to the slot error, while the plain checker passes false.
            if (this.m_SlotReuseChecker.HasReusedSlot(curModuleId, this.m_UsedSlots))
            {
                this.m_ErrorMessageLogger.LogSlotReuseError(attributeAccess.ConfigObject, curModuleId, true);
            }
        }
    }
}
