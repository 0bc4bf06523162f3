using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.IECTimeUpdate;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.PartUpdate
{
    /// <summary>
    /// Updater for plain diagram parts; instruction and call parts are left to other updaters, and
    /// the instance-related interface members do nothing here.
    /// </summary>
    internal class PartUpdate : PartUpdateBase, IFLDPartUpdater
    {
        public PartUpdate(IFLDNetUpdateNet net)
            : base(net)
        {
        }

        /// <param name="part"> IFLDNetUpdatePart. Attribute are regarded according to the gate facade of <paramref name="part"/></param>
        /// <returns>true if any attribute had to be updated</returns>
        private bool UpdateAttributes(IFLDNetUpdatePart part, TemplateParameterUpdateMode updateMode)
        {
            // Both checks always run, even when the first already reports a change, so both
            // attributes get updated in one pass when UpdateTemplateValue is set.
            bool mustBeUpdated = false;

            if (UpdateAttributeAutoMode(part, updateMode))
            {
                mustBeUpdated = true;
            }

            if (UpdateAttributeDisabledENO(part, updateMode))
            {
                mustBeUpdated = true;
            }

            return mustBeUpdated;
        }

        /// <summary>
        /// Returns true when auto mode on a time template variable disagrees with what the gate and
        /// current block allow. Changes the part only when UpdateTemplateValue is set; otherwise it
        /// is a pure check.
        /// </summary>
        private bool UpdateAttributeAutoMode(IFLDNetUpdatePart part, TemplateParameterUpdateMode updateMode)
        {
            bool mustBeUpdated = false;

            // The mode must not be null and must have Check set; a mode used only to update
            // without checking is rejected.
            if (updateMode == null)
            {
                throw new ArgumentNullException("updateMode");
            }

            if (!updateMode.Check)
            {
                throw new ArgumentException("The check flag has to be set.", "updateMode");
            }
            
            // Only parts whose gate can take auto mode on any target and that carry a time
            // template are examined; all other parts report no change.
            if (part.AccessHelper.IsAutoModeGateAnyTarget() &&
                part.AccessHelper.HasTemplateVariableOfType(TemplateType.TimeTemplate))
            {
                // auto mode is available at an instruction which normally has no auto mode.

                foreach (string templateVariableName in part.AccessHelper.GetTemplateVariableNames(TemplateType.TimeTemplate).ToList())
                {
                    // now check every template type time of this instruction if auto mode is supported
                    bool autoModeIsNotSupported =
                        !part.GateFacade.IsAutoModeSupportedByGateAndCurrentBlockAndTemplateType(templateVariableName);

                    bool autoModeIsActivated =
                        part.AccessHelper.IsAutoModeIsActivatedForTemplateType(templateVariableName);

                    ISplSwType template_type_value;
                    // The out value is only meaningful when this returns true, so the type class
                    // is read only in that case.
                    var is_extern_type = part.AccessHelper.TryGetTemplateTypeValue(templateVariableName, out template_type_value);
                    var is_STime_PB_Time_or_RetentiveTime = is_extern_type && template_type_value.TypeClass == TypeClass.STIME_PB_TIME_OR_RETENTIVE_TIME;

                    // Case one: auto mode is active but no longer supported, so it is switched
                    // off.
                    if (autoModeIsNotSupported && autoModeIsActivated)
                    {
                        // the gate does not support auto mode anymore. Now the gui also has to be updated, i.e. color red
                        mustBeUpdated = true;
                        // call of PartUpdater.UpdateCall only intended for check if incorrect attribute values are found
                        if (updateMode.UpdateTemplateValue)
                        {
                            //remove auto mode from the template variable of the instruction
                            var bestimmtesTemplateValue = part.AccessHelper.GetAutoModeType();
                            // An UNDEFINED auto mode type leaves the template value as it is; only
                            // the auto mode flag is cleared.
                            if (bestimmtesTemplateValue != TypeClass.UNDEFINED)
                            {
                                part.PartBuilder.SetTemplateVariable(
                                    TemplateType.TimeTemplate, templateVariableName, bestimmtesTemplateValue.ToString());
                            }

                            part.PartBuilder.SetAutoModeIsActiveForTemplateType(false, templateVariableName);
                        }
                    }
                    else if (!autoModeIsNotSupported && !autoModeIsActivated
                             && (!is_extern_type || is_STime_PB_Time_or_RetentiveTime))
                    {
                        // auto mode is supported for this time template variable but auto mode is not parameterized as auto mode at this instance.
                        // The autoModeIsActive is set to true.
                        mustBeUpdated = true;
                        if (updateMode.UpdateTemplateValue)
                        {
                            part.PartBuilder.SetAutoModeIsActiveForTemplateType(true, templateVariableName);
                        }
                    }
                }
            }

            return mustBeUpdated;
        }

        /// <summary>
        /// Same contract as the base method, but ENO deactivation is checked against this part's
        /// gate and the current block, not against the net.
        /// </summary>
        protected override bool UpdateAttributeDisabledENO(IFLDNetUpdatePart part, TemplateParameterUpdateMode updateMode)
        {
            bool mustBeUpdated = false;

            if (updateMode == null)
            {
                throw new ArgumentNullException("updateMode");
            }

            if (!updateMode.Check)
            {
                throw new ArgumentException("The check flag has to be set.", "updateMode");
            }

            // update part is allowed to be null. Is valid for a 3 language call structure, due to the elements of
            // profiles like Call_FB have the same call structure no matter wether they are lad or fup.
            if (part == null)
            {
                return false;
            }

            // disable is active but we have no permit of the gate
            if (part.DisableENO && !part.GateFacade.IsEnoDeactivationSupportedByGateAndCurrentBlock())
            {
                mustBeUpdated = true;
                if (updateMode.UpdateTemplateValue)
                {
                    part.DisableENO = false;
                }
            }

            return mustBeUpdated;
        }

        /// <summary>
        /// Instruction and call parts return false. Because a call part is also tested, a type
        /// implementing both interfaces is excluded as well.
        /// </summary>
        private bool IsHandledPartType(IFLDNetUpdatePart part)
        {
            bool IsHandledPartType = true;

            if (part is IFLDNetUpdateInstructionPart)
            {
                IsHandledPartType = false;
            }

            if (part is IFLDNetUpdateCallPart)
            {
                IsHandledPartType = false;
            }

            return IsHandledPartType;
        }

        /// <summary>
        /// Applies attribute updates and returns the same part instance; it is never replaced.
        /// instanceDBUpdateResult is always UpdateNotNecessary here.
        /// </summary>
        private IFLDNetUpdatePart UpdateCall(IFLDNetUpdatePart part, ICallUpdateConfiguration configuration, out bool replacedCall, out UpdateDatablockResult instanceDBUpdateResult)
        {
            replacedCall = false;
            instanceDBUpdateResult = UpdateDatablockResult.UpdateNotNecessary;

            if (IsHandledPartType(part) && configuration.ProcessCallUpdateRequest)
            {
                // Check and UpdateTemplateValue are both set, so the attributes are actually
                // written here, unlike in GetCallUpdateType.
                if (UpdateAttributes(part,
                    new TemplateParameterUpdateMode() { Check = true, UpdateTemplateValue = true }))
                {
                    replacedCall = true;
                }
            }

            // Content updated on read marks the call as replaced even when no attribute changed.
            if (Net.UpdatedContentOnRead)
            {
                /* Marker that parts have been updated.  */
                replacedCall = true;
            }

            return part;
        }

        /// <summary>
        /// Check-only counterpart of UpdateCall: it reports whether an update would happen and
        /// changes nothing. The configuration is not consulted, unlike in UpdateCall.
        /// </summary>
        private CallUpdateType GetCallUpdateType(IFLDNetUpdatePart part, ICallUpdateConfiguration configuration)
        {
            CallUpdateType callUpdateType = CallUpdateType.None;

            if (IsHandledPartType(part))
            {
                // Only Check is set, so UpdateAttributes just detects differences and writes
                // nothing.
                if (UpdateAttributes(part, new TemplateParameterUpdateMode()
                {
                    Check = true
                }))
                {
                    callUpdateType |= CallUpdateType.CallStructureUpdatable;
                }
            }

            // due to a missing xml information the update of the call can not be determined. Therefore read the call and update --> normally used when opening the blockeditor
            if (Net.UpdatedContentOnRead)
            {
                /* Marker that parts have been updated.  */
                callUpdateType |= CallUpdateType.CallStructureUpdatable;
            }

            return callUpdateType;
        }

        protected override ICallUpdateConfiguration GetCallUpdateConfiguration(ICallUpdateConfigurationContainer container)
        {
            return GetCallUpdateConfiguration(ConfigurationConsumer.Part, container);
        }


        #region IFLDPartUpdater Members

        IFLDNetUpdatePart IFLDPartUpdater.UpdateCall(IFLDNetUpdatePart part, ICallUpdateConfigurationContainer configurationContainer, out bool replacedCall, out UpdateDatablockResult instanceDBUpdateResult)
        {
            return UpdateCall(part, GetCallUpdateConfiguration(configurationContainer), out replacedCall, out instanceDBUpdateResult);
        }

        CallUpdateType IFLDPartUpdater.GetCallUpdateType(IFLDNetUpdatePart part, ICallUpdateConfigurationContainer configurationContainer)
        {
            return GetCallUpdateType(part, GetCallUpdateConfiguration(configurationContainer));
        }

        void IFLDPartUpdater.CollectInstructionInstancesToUpdate(IFLDNetUpdatePart part, IUpdateAllCallsStructure updateAllCallsStructure)
        {

        }

        bool IFLDPartUpdater.InstanceUpdate(IFLDNetUpdatePart part)
        {
            return false;
        }

        bool IFLDPartUpdater.UpdateGetSymbolPathAccesKind(IFLDNetUpdatePart part)
        {
            return false;
        }

        #endregion
    }
}
