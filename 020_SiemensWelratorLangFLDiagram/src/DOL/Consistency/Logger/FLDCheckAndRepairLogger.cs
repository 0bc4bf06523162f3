/*
 * Turns each FLD consistency finding into a log entry through the base class's Log method. Each
 * call picks a resource key, a MessageContext of Check or Repair, and a location navigator for the
 * compile unit; methods that take an elementUId narrow it to that element. Many findings come as a
 * Check/Repair pair sharing one key, so the caller chooses the method by whether it is reporting a
 * detected problem or a repair. Some findings have a warning variant that uses a different key.
 * Arguments after the navigator reach Log in the order written, which can differ from the
 * parameter order.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;
using ConsistencyKeys = Siemens.Welrator.Lang.FLDiagram.DOL.ConsistencyRes.ConsistencyKeys;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger
{
    class FLDCheckAndRepairLogger
        : ConsistencyLoggerBase, IFLDCheckAndRepairLogger
    {
        /// <summary>
        /// The message provider and log service are handed to ConsistencyLoggerBase.
        /// </summary>
        public FLDCheckAndRepairLogger(IConsistencyMessageProvider messageProvider, ICheckConsistencyLogger logService, bool repair)
            : base(messageProvider, logService)
        { }

        /// <summary>
        /// Check and repair share INVALID_FLDTEMPLATECARDINALITY. Both pass netId before netTitle,
        /// the reverse of the parameter order, and that order is what the message's arguments
        /// receive.
        /// </summary>
        public void LogInvalidTemplateCardinality(string netTitle, int netId, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.INVALID_FLDTEMPLATECARDINALITY, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), netId, netTitle);
        }

        public void LogRepairTemplateCardinality(string netTitle, int netId, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.INVALID_FLDTEMPLATECARDINALITY, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), netId, netTitle);
        }

        /// <summary>
        /// Check context only, with the network title as the sole message argument.
        /// </summary>
        public void LogDiffentDisplayStates(string netTitle, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.DIFFERENT_FLD_DISPLAY_STATES, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), netTitle);
        }

        /// <summary>
        /// Stays in the Repair context but switches to REPAIR_FLDTEMPLATECARDINALITY, keeping the
        /// netId-then-netTitle argument order of the pair above.
        /// </summary>
        public void LogRepairTemplateCardinalityError(string netTitle, int netId, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.REPAIR_FLDTEMPLATECARDINALITY, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), netId, netTitle);
        }

        /// <summary>
        /// The message arguments come from the compile unit itself, RefID then Title, so
        /// compileUnit is dereferenced here beyond building the navigator.
        /// </summary>
        public void LogInvalidFloatingComment(ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.INVALID_FLOATING_COMMENT, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), compileUnit.RefID, compileUnit.Title);
        }

        /// <summary>
        /// Logs the key with the navigator only and no message arguments.
        /// </summary>
        public void LogUnexpectedFlgNetVersion(ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.INVALID_FLD_VERSION_NETWORK_NOT_COMPILED, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit));
        }

        /// <summary>
        /// Differs from the warning variant below only in its key; both pass netId and then the
        /// version string.
        /// </summary>
        public void LogUnexpectedFlgXmlVersion(int netId, string invalidFLDXmlVersion, ICompileUnit compileUnit) 
        {
            this.Log(ConsistencyKeys.INVALID_FLD_VERSION_NETWORK, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), netId, invalidFLDXmlVersion);
        }

        public void LogUnexpectedFlgXmlVersionWarning(int netId, string invalidFLDXmlVersion, ICompileUnit compileUnit) 
        {
            this.Log(ConsistencyKeys.INVALID_FLD_VERSION_NETWORK_WARNING, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), netId, invalidFLDXmlVersion);
        }

        /// <summary>
        /// Repair counterpart of LogInvalidFloatingComment, with the same key and the same RefID
        /// and Title arguments.
        /// </summary>
        public void LogRepairFloatingComment(ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.INVALID_FLOATING_COMMENT, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), compileUnit.RefID, compileUnit.Title);
        }

        /// <summary>
        /// The parameterless overload forwards null to the base ReportSuccess.
        /// </summary>
        public void ReportSuccess()
        {
            this.ReportSuccess(null);
        }

        /// <summary>
        /// Error and repair share DETAIL_NETWORK_LOCATION_COMPARE_ERROR. The warning below uses its
        /// own key in the Check context. These three are the targets of
        /// CheckFLDXRefLocationContent's overrides.
        /// </summary>
        public void LogDetailLocationCompareError(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.DETAIL_NETWORK_LOCATION_COMPARE_ERROR, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }

        public void LogDetailLocationCompareRepair(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.DETAIL_NETWORK_LOCATION_COMPARE_ERROR, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }

        /// <summary>
        /// Passing elementUId to the navigator points the message at one element inside the unit
        /// rather than the unit as a whole.
        /// </summary>
        public void LogCheckFLDTypeOfConstantsError(string details, ICompileUnit compileUnit, int elementUId)
        {
            this.Log(ConsistencyKeys.CHECK_FLD_TYPEOFCONSTANTS, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit, elementUId), details);
        }

        public void LogCheckFLDTypeOfConstantsRepair(string details, ICompileUnit compileUnit, int elementUId)
        {
            this.Log(ConsistencyKeys.CHECK_FLD_TYPEOFCONSTANTS, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit, elementUId), details);
        }

        public void LogDetailLocationCompareWarning(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.DETAIL_NETWORK_LOCATION_COMPARE_WARNING, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }

        /// <summary>
        /// The warning uses FLD_WIRING_NOT_SUPPORTED, while the error and repair methods below
        /// share CHECK_FLD_CONNECTIONWIRES.
        /// </summary>
        public void LogCheckConnectionWiringWarning(string details, ICompileUnit compileUnit, int elementUId)
        {
            this.Log(ConsistencyKeys.FLD_WIRING_NOT_SUPPORTED, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit, elementUId), details);
        }

        public void LogCheckConnectionWiringError(string details, ICompileUnit compileUnit, int elementUId)
        {
            this.Log(ConsistencyKeys.CHECK_FLD_CONNECTIONWIRES, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit, elementUId), details);
        }
        public void LogCheckConnectionWiringRepair(string details, ICompileUnit compileUnit, int elementUId)
        {
            this.Log(ConsistencyKeys.CHECK_FLD_CONNECTIONWIRES, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit, elementUId), details);
        }

        /// <summary>
        /// The repair and error share CHECK_FLD_ZIORDERCHECK, while the warning after them uses
        /// FLD_ORDERZI_UNSUPPORTED. All three navigate to the element by UId.
        /// </summary>
        public void LogCheckFLDZIOrderCheckRepair(string details, ICompileUnit compileUnit, int elementUId)
        {
            this.Log(ConsistencyKeys.CHECK_FLD_ZIORDERCHECK, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit, elementUId), details);
        }

        public void LogCheckFLDZIOrderCheckError(string details, ICompileUnit compileUnit, int elementUId)
        {
            this.Log(ConsistencyKeys.CHECK_FLD_ZIORDERCHECK, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit, elementUId), details);
        }

        public void LogCheckFLDZIOrderCheckWarning(string details, ICompileUnit compileUnit, int elementUId)
        {
            this.Log(ConsistencyKeys.FLD_ORDERZI_UNSUPPORTED, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit, elementUId), details);
        }

        /// <summary>
        /// Element-level pair sharing CHECK_ALL_TMPL_VAL_DEFINED.
        /// </summary>
        public void LogCheckAllTemplateValuesDefinedError(string details, ICompileUnit compileUnit, int elementUId)
        {
            this.Log(ConsistencyKeys.CHECK_ALL_TMPL_VAL_DEFINED, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit, elementUId), details);
        }

        public void LogCheckAllTemplateValuesDefinedRepair(string details, ICompileUnit compileUnit, int elementUId)
        {
            this.Log(ConsistencyKeys.CHECK_ALL_TMPL_VAL_DEFINED, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit, elementUId), details);
        }

        /// <summary>
        /// Unit-level pair: no element UId, so the navigator targets the compile unit only.
        /// </summary>
        public void LogCheckFLDOrWireCheckError(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.FLD_WIRE_CHECK, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }
        public void LogCheckFLDOrWireCheckRepair(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.FLD_WIRE_CHECK, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }

        /// <summary>
        /// Check and repair share INVALID_UID_COMMENT, with the details text as the only argument.
        /// </summary>
        public void LogInvalidUIdComment(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.INVALID_UID_COMMENT, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }

        public void LogRepairUIdComment(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.INVALID_UID_COMMENT, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }

        /// <summary>
        /// The repair method's name below omits FLD but shares TAB_BETWEEN_OR_AND_POWERLINE with
        /// this check.
        /// </summary>
        public void LogCheckFLDTabBetweenOrAndPowerlineError(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.TAB_BETWEEN_OR_AND_POWERLINE, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }

        public void LogCheckTabBetweenOrAndPowerlineRepair(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.TAB_BETWEEN_OR_AND_POWERLINE, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }

        /// <summary>
        /// Check context only, with no repair counterpart.
        /// </summary>
        public void LogFingerprintAlgoError(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.FINGERPRINT_ALGO, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }

        /// <summary>
        /// Unit-level pair sharing CHECK_TEMPLATE_VAR_OF_PARTS.
        /// </summary>
        public void LogCheckTemplateVariablesOfPartsError(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.CHECK_TEMPLATE_VAR_OF_PARTS, MessageContext.Check, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }

        public void LogCheckTemplateVariablesOfPartsRepair(string details, ICompileUnit compileUnit)
        {
            this.Log(ConsistencyKeys.CHECK_TEMPLATE_VAR_OF_PARTS, MessageContext.Repair, this.GetLocationNavigatorForOpenCompileUnitElementInEditor(compileUnit), details);
        }
    }
}
