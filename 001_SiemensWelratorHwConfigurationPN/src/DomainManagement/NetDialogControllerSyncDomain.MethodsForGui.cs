/*
 * Supplies the get, set and validation callbacks that bind a synchronization domain's
 * property-view controls to its business-logic aspects, its config-object attributes and the
 * m_AcfSyncDomain calculation object. Getters read attributes or calculated values and format them
 * as display strings. Setters write the new value, then refresh the controls that depend on it and
 * redraw the bandwidth picture. Second-level validators report problems by filling the IErrorInfo
 * they receive. The send-clock setter and its validator share the m_SendClockModified flag, and
 * the bandwidth-level getter and setter share m_InitialLevel.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.Resources;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces.DomainGrid;
using Siemens.Automation.ObjectFrame.Interface;
using Siemens.Automation.ProjectManager.Definition;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.UI;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.DataInterchangeServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics.DataInterchangeServices.Forwarders.DomainManagement;
using Siemens.Welrator.HwConfiguration.BusinessLogic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.BlAspect;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.ConfigObject;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BackgroundDataCollection;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Interpreter.DataExchangeFormat;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PreviewIcon;
using Siemens.Welrator.HwConfiguration.TypeReference;
using Siemens.Welrator.HwConfiguration.Utilities;
using S = Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement
{
    internal sealed partial class NetDialogControllerSyncDomain : PropertyViewControllerBase, IDisposable
    {
        #region Event handler

        /// <summary>
        /// Runs when the view switches sections. It calls the base handling first, then clears the
        /// send-clock flag so a stale true value cannot trigger a recalculation in the next
        /// section's validation. It also detaches the event registrations of the sync-domain
        /// participant grid items.
        /// </summary>
        protected override void OnSectionChanged(string oldSection, string newSection)
        {
            base.OnSectionChanged(oldSection, newSection);
            m_SendClockModified = false;

            // Each participant item holds its own event registrations, so each one is unregistered
            // here to stop items of the left section from still reacting to events.
            foreach (var syncDomainParticipantsGridItem in m_SyncDomainParticipantsViewData.Items)
            {
                syncDomainParticipantsGridItem.UnregisterEvents();
            }
        }
        #endregion

        #region Methods for GUI

        // input box
        object GetHandlerSyncDomainNameTextBox(IPropertyAdapter info)
        {
            // Reading the name is left entirely to the name business-logic aspect; the textbox
            // shows whatever object it returns.
            return m_SyncDomainBLAspectContainer.SyncDomainNameHandlerBlAspect.GetHandler(info);
        }

        object GetHandlerSyncDomainConvertedNameTextBox(IPropertyAdapter info)
        {
            // Read-only counterpart of the name: the converted form comes from its own aspect and
            // has no setter here.
            return m_SyncDomainBLAspectContainer.SyncDomainConvertedNameBLAspect.GetHandler(info);
        }

        void SetHandlerSyncDomainNameTextBox(IPropertyAdapter info, object value)
        {
            // Convert.ToString turns a null value into an empty string, so the aspect always
            // receives a string.
            var syncDomainName = Convert.ToString(value);
            m_SyncDomainBLAspectContainer.SyncDomainNameHandlerBlAspect.SetHandler(info, syncDomainName);

            // Handling of syncdomains with different Uuid with same name
            SyncDomainConsistencyChecker.CheckChangesInSyncDomainUuid(m_AcfSyncDomain);

            // After the rename, the sync domains are reloaded and the tree is redrawn, so the
            // domain list shows the new name. Dropping these two calls would leave the old name on
            // display until the next reload.
            m_AcfDomainManagement.ReloadDomainsOfType(PnDomainType.SyncDomain);
            m_AcfDomainManagement.RefreshTree();
        }

        // ComboBox
        object GetHandlerSyncDomainSendClockComboBox(IPropertyAdapter info)
        {
            // The aspect's result is unboxed straight to float, so it has to be a boxed float; any
            // other boxed numeric type would throw InvalidCastException here before formatting.
            return AttributeUtilities.GetUpdateTimeFormatted(
                (float)m_SyncDomainBLAspectContainer.SendClockHandlerBlAspect.GetHandler(info));
        }

        void SetHandlerSyncDomainSendClockComboBox(IPropertyAdapter info, object value)
        {
            // Without a sync-domain calculation object there is nothing to recalculate, so the
            // value is not stored at all.
            if (m_AcfSyncDomain == null) return;
            m_SyncDomainBLAspectContainer.SendClockHandlerBlAspect.SetHandler(info, value);
            // The flag is true only from here until the end of this setter. Send-clock validation
            // therefore reruns the calculation sequence only while this setter is running.
            m_SendClockModified = true;
            SyncDomainConsistencyChecker.CheckChangesInSyncDomainUuid(m_AcfSyncDomain);
            // After the send clock changes, the SLC counters of the address containers in this
            // domain are increased, and the combo box entries are rebuilt for the new clock.
            AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(ConfigObject);
            InitializeSendClockComboBox();

            // The bandwidth picture is redrawn from the updated config object before the flag is
            // reset.
            SyncDomainBandwidthImage.Draw(ConfigObject, m_SyncDomainBandwidthPictureBox);
            m_SendClockModified = false;
        }

        // Validation
        bool SecondLevelValidationSyncDomainNameTextBox(object inputValue, ITypeDescriptorContext typeContext,
                                                        CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The checks run in a fixed order (empty, too long, converted name too long, already
            // used), and the first one that fails sets the error and returns false.
            if (string.IsNullOrEmpty(inputValue.ToString()))
            {
                // Synchronisationsdomänen benötigt einen Namen
                errorInfo.ErrorDescription = S.Msg_ValidationErrorSyncDomainName;
                errorInfo.ErrorState = ErrorState.Error;
                return false;
            }

            // Example: if m_SyncDomainNameMaxLength is 10, an 11-character name is rejected here
            // even if its converted form would fit.
            if (inputValue.ToString().Length > m_SyncDomainNameMaxLength)
            {
                // The name of the Synchronisationsdomäne can have {0} Zeichen at most.
                errorInfo.ErrorDescription = S.Msg_ValidationErrorSyncDomainNameTooLong;
                errorInfo.ErrorState = ErrorState.Error;
                return false;
            }

            string compressedData;
            // The name is encoded only to learn whether its converted form is too long;
            // compressedData is not used afterwards. Any status other than ConvertedPnNameTooLong
            // passes this check.
            var status = PnNameOfStationConverter.EncodePnNameOfStation(inputValue.ToString(), null, null, out compressedData, false);
            if (status == PnNameOfStationConverter.DnsNameConvertStatus.ConvertedPnNameTooLong)
            {
                // Der konvertierte Name der Synchronisationsdomäne kann {0} Zeichen haben.
                errorInfo.ErrorDescription = S.Msg_ValidationErrorSyncDomainConvertedNameTooLong;
                errorInfo.ErrorState = ErrorState.Error;
                return false;
            }

            // The current name comes from the "Name" attribute of the config object nested inside
            // ConfigObject, with "" as the fallback argument.
            var attrValue = ((IConfigObject) ((IConfigObject) ConfigObject).ConfigObject).AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), "");

            // The input is compared with the current name first, so keeping a domain's own name is
            // not reported as a duplicate. Example: the domain is named "sd1" and the input is
            // "sd1", so the uniqueness lookup is skipped and validation passes.
            if (inputValue.ToString() != attrValue && m_AcfDomainManagement.IsDomainNameUsed(inputValue.ToString(), PnDomainType.SyncDomain))
            {
                // Der Name der Synchronisationsdomäne ist bereits vergeben: { 0}
                errorInfo.ErrorDescription = S.Msg_ValidationErrorSyncDomainNameExists;
                errorInfo.ErrorState = ErrorState.Error;
                return false;
            }

            return true;
        }

        bool SecondLevelValidationSyncDomainPermitUsageOfFastForwardingCheckbox(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Only enabling fast forwarding is checked; unchecking the box always passes.
            if ((bool)inputValue)
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                // Fast forwarding is accepted only when the PnIrtSyncDomainExpertMode attribute
                // reads true; false is passed as the fallback argument.
                if (!((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIrtSyncDomainExpertMode", attributeAccessCode, false))
                {
                    // Mode "Fast Forwarding" not supported - Mode is only supported if configured CPU supports it and if the expert mode is activated.
                    errorInfo.ErrorDescription = S.Msg_FastForwardingNotSupported;
                    errorInfo.ErrorState = ErrorState.Error;
                    // The checkbox is refreshed as the rejection is returned, so the control can
                    // show the stored state again instead of the rejected tick.
                    RefreshControl(m_IdPermitUsageOfFastForwardingCheckBox);
                    return false;
                }
            }
            return true;
        }

        bool SecondLevelValidationSyncDomainBandwidthLevelComboBox(object inputValue,
                                                                    ITypeDescriptorContext typeContext,
                                                                      CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The input must be a boxed PnIrtBandwidthLevel, or the unboxing cast throws.
            var level = (PnIrtBandwidthLevel)inputValue;

            var maximumAllowedValue = m_AcfSyncDomain.GetMaxAvailableBandwidthLevel(false);
            // Enum values are compared by their underlying numbers, so any level numerically above
            // the maximum that the calculation object allows is rejected.
            if (level > maximumAllowedValue)
            {
                // The maximum cyclic bandwidth depending on the configured modules and the configured Send Clock is displayed; this value is highest that one can select.
                errorInfo.ErrorDescription = S.Msg_ValidationErrorMaxDisplayedvsPossibleBwLevel;
                errorInfo.ErrorState = ErrorState.Error;
                return false;
            }
            return true;
        }

        bool SecondLevelValidationSyncDomainSendClockComboBox(object inputValue, ITypeDescriptorContext typeContext,
                                                              CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The cytato/SLC sequence is rerun only while the send-clock setter has marked a
            // change, so the checks below read freshly calculated values.
            if (m_SendClockModified)
            {
                m_AcfSyncDomain.ExecuteCytatoAndSlcSequence("", (byte)31);
            }

            // A SendClockFactor of -1 is checked first. The cyclic-bandwidth excess is reported
            // only when that factor is valid, so only one of these two messages is set.
            if (m_AcfSyncDomain != null && m_AcfSyncDomain.SendClockFactor == -1)
            {
                errorInfo.ErrorDescription = S.Msg_ValidationErrorSendClockNotValid;
                errorInfo.ErrorState = ErrorState.Error;
            }
            else if (m_AcfSyncDomain != null && m_AcfSyncDomain.CalculatedBandwidthForCyclic > m_AcfSyncDomain.MaxBandwidthForCyclic)
            {
                errorInfo.ErrorDescription = S.Msg_ValidationErrorSendClockForCyclic;
                errorInfo.ErrorState = ErrorState.Error;
            }

            long sendClockInUs;
            // This check can replace a message set just above. It applies only to non-empty input
            // when a selected send-clock factor can be read and is not in
            // PossibleSendClockFactors.
            if (!string.IsNullOrEmpty(inputValue.ToString()) && m_AcfSyncDomain != null &&
                m_AcfSyncDomain.TryGetSelectedSendClockfactor(out sendClockInUs) &&
                !m_AcfSyncDomain.PossibleSendClockFactors.Contains(sendClockInUs))
            {
                errorInfo.ErrorDescription = S.Msg_ValidationErrorSendClockIsNotPossible;
                errorInfo.ErrorState = ErrorState.Error;
            }
            // Every path returns true, so problems found here reach the user only through
            // errorInfo's description and state.
            return true;
        }

        // CheckBox
        object GetHandlerDefaultSyncDomainCheckBox(PropertyAdapterBase info)
        {
            // Whether the domain is the default one comes from the PnIsDefaultDomain attribute,
            // with false as the fallback argument.
            return ((IConfigObject) ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIsDefaultDomain", new AttributeAccessCode(), false);
        }

        object GetHandlerActivateMrtDiagnosticsCheckBox(PropertyAdapterBase info)
        {
            return ((IConfigObject) ConfigObject).AttributeAccess.GetAnyAttribute<bool>("PnIrtMrpdDiagnosis", new AttributeAccessCode(), false);
        }

        void SetHandlerActivateMrtDiagnosticsCheckBox(PropertyAdapterBase info, object value)
        {
            ((IConfigObject)ConfigObject).AttributeAccess.SetAnyAttribute<bool>("PnIrtMrpdDiagnosis", Convert.ToBoolean(value));
            // The checkbox is refreshed after writing, so it displays the stored attribute value.
            RefreshControl(m_IdActivateMrtDiagnosticsCheckBox);
        }

        object GetHandlerActivateExpertModeCheckBox(IPropertyAdapter info)
        {
            return m_SyncDomainBLAspectContainer.HighPerformanceBLAspect.GetHandler(info);
        }

        void SetHandlerActivateExpertModeCheckBox(IPropertyAdapter info, object value)
        {
            // The expert-mode value is stored by the high-performance aspect, the same setting
            // that the fast-forwarding validation reads back through PnIrtSyncDomainExpertMode.
            m_SyncDomainBLAspectContainer.HighPerformanceBLAspect.SetHandler(info, value);
            RefreshControl(m_IdActivateExpertModeCheckBox);
        }
        
        object GetHandlerPermitUsageOfFastForwardingCheckBox(IPropertyAdapter info)
        {
            return m_SyncDomainBLAspectContainer.FastForwardingBLAspect.GetHandler(info);
        }

        void SetHandlerPermitUsageOfFastForwardingCheckBox(IPropertyAdapter info, object value)
        {
            m_SyncDomainBLAspectContainer.FastForwardingBLAspect.SetHandler(info, value);
            RefreshControl(m_IdPermitUsageOfFastForwardingCheckBox);
        }

        // ComboBox
        object GetHandlerSyncDomainBandwidthLevelComboBox(PropertyAdapterBase info)
        {
            // While m_InitialLevel holds anything other than Professional, that remembered level
            // is shown instead of the attribute. The setter resets it to Professional, so from
            // then on the stored attribute is shown.
            if (m_InitialLevel != PnIrtBandwidthLevel.Professional)
            {
                return GetBandwidthLevelString(m_InitialLevel);
            }

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // The attribute is stored as a byte and cast back to the enum; Professional is passed
            // as the fallback argument.
            PnIrtBandwidthLevel level = (PnIrtBandwidthLevel) ((IConfigObject) ConfigObject).AttributeAccess.GetAnyAttribute<byte>("PnIrtBandwidthLevel", attributeAccessCode, (byte) PnIrtBandwidthLevel.Professional);
            if (level == PnIrtBandwidthLevel.Professional)
            {
                // Professional is shown as an empty selection rather than a level name.
                return "";
            }
            
            return GetBandwidthLevelString(level);
        }

        void SetHandlerSyncDomainBandwidthLevelComboBox(PropertyAdapterBase info, object value)
        {
            // Resetting m_InitialLevel makes later reads of the combo box come from the attribute
            // written below.
            m_InitialLevel = PnIrtBandwidthLevel.Professional;
            PnIrtBandwidthLevel level = (PnIrtBandwidthLevel)value;
            ((IConfigObject)ConfigObject).AttributeAccess.SetAnyAttribute<byte>("PnIrtBandwidthLevel", (byte)level);
            AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(ConfigObject);

            // Changing the level changes the bandwidth figures, so the sequence is rerun with the
            // IrtResLenExceedsReservedIrtBandwidth check result before the controls are refreshed.
            m_AcfSyncDomain.ExecuteCytatoAndSlcSequence("", (byte)CytatoCheckResults.IrtResLenExceedsReservedIrtBandwidth);
            // The seven absolute-value boxes and the four percentage boxes below all read values
            // from the recalculation, so each one is refreshed before the picture is redrawn.
            RefreshControl(m_IdMaximumCyclicBandwidthTextBox);
            RefreshControl(m_IdReservedIrtBandwidthTextBox);
            RefreshControl(m_IdReservedIrtBandwidthRatioTextBox);
            RefreshControl(m_IdCalculatedPartIrtTextBox);
            RefreshControl(m_IdCalculatedPartRtTextBox);
            RefreshControl(m_IdNotUsedPartTextBox);
            RefreshControl(m_IdCalcBandwidthForCyclicTextBox);

            RefreshControl(m_IdCalculatedPartIrtPercentageTextBox);
            RefreshControl(m_IdCalculatedPartRtPercentageTextBox);
            RefreshControl(m_IdNotUsedPartPercentageTextBox);
            RefreshControl(m_IdCalcBandwidthForCyclicPercentageTextBox);

            SyncDomainBandwidthImage.Draw(ConfigObject, m_SyncDomainBandwidthPictureBox);
        }

        // Input Textbox
        object GetHandlerMaximumCyclicBandwidthTextBox(PropertyAdapterBase info)
        {
            // The maximum cyclic bandwidth is divided by 1000 before formatting. Example: 1250 is
            // displayed as 1.25 under a two-decimal m_NumberFormatString. There is no null check
            // on m_AcfSyncDomain here, unlike the other output getters.
            return (m_AcfSyncDomain.MaxBandwidthForCyclic / 1000.0).ToString(m_NumberFormatString);
        }

        void SetHandlerMaximumCyclicBandwidthTextBox(PropertyAdapterBase info, object value)
        {
            double doubleResult;
            // Text that does not parse as a double ends the method without refreshing anything.
            if (!double.TryParse(value.ToString(), out doubleResult))
            {
                return;
            }

            RefreshControl(m_IdMaximumCyclicBandwidthTextBox);
            SyncDomainBandwidthImage.Draw(ConfigObject, m_SyncDomainBandwidthPictureBox);
        }

        object GetHandlerReservedBandwidthTextBox(PropertyAdapterBase info)
        {
            // Without a calculation object, 0 is formatted and shown.
            var value = 0.0f;
            if (m_AcfSyncDomain != null)
            {
                // Scaled by 1/1000 like the other absolute bandwidth boxes. Example: 500 reserved
                // is shown as 0.5.
                value = (Convert.ToSingle(m_AcfSyncDomain.ReservedIrtBandwidth) / 1000.0f);
            }

            return value.ToString(m_NumberFormatString);
        }

        object GetHandlerReservedBandwidthRatioTextBox(PropertyAdapterBase info)
        {
            var value = (long)0;
            if (m_AcfSyncDomain != null)
            {
                value = m_AcfSyncDomain.ReservedIrtBandwidthRatio;
            }
            // The ratio is shown as a plain whole number with no number-format string.
            return (value.ToString());
        }

        void SetHandlerReservedBandwidthRatioTextBox(PropertyAdapterBase info, object value)
        {
            ((IConfigObject)ConfigObject).AttributeAccess.SetAnyAttribute<long>("PnResSyncCyclicRatio", Convert.ToInt64(value));
            AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(ConfigObject);
            RefreshBandwidthTexboxesAndImage();
        }

        //Input validation for Precentage settings for Resarved Bandwidth
        bool SecondLevelValidationReservedBandwidthRatioTextBox(object inputValue, ITypeDescriptorContext typeContext,
                                                          CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            try
            {
                // Convert.ToInt64 turns null into 0 and throws FormatException for text such as
                // "12.5" or "abc", and OverflowException for values beyond the range of a long.
                // Both exceptions are caught below and their messages are shown.
                var reservedIrtBandwidthRatio = Convert.ToInt64(inputValue);
                // Only 0 to 100 inclusive is accepted. Example: 100 passes and 101 fails.
                if (reservedIrtBandwidthRatio < 0 || reservedIrtBandwidthRatio > 100)
                {
                    errorInfo.ErrorDescription = S.Msg_SyncDomainResBandwidthExceeded;
                    errorInfo.ErrorState = ErrorState.Error;
                    return false;
                }
            }
            catch (FormatException ex)
            {
                errorInfo.ErrorDescription = ex.Message;
                errorInfo.ErrorState = ErrorState.Error;
                return false;
            }
            catch (OverflowException ex)
            {
                errorInfo.ErrorDescription = ex.Message;
                errorInfo.ErrorState = ErrorState.Error;
                return false;
            }
            // These bandwidth checks run only when the send-clock factor is valid. They set an
            // error or a warning but still return true, so the ratio is accepted.
            if (m_AcfSyncDomain != null && m_AcfSyncDomain.SendClockFactor != -1)
            {
                // Exceeding the maximum cyclic bandwidth is reported as an error and takes
                // precedence over the reserved-IRT warning below.
                if (m_AcfSyncDomain.CalculatedBandwidthForCyclic > m_AcfSyncDomain.MaxBandwidthForCyclic)
                {
                    // Es sind zu viele Module in dieser Synchronisationsdomäne konfiguriert worden, so dass für den zyklischen Datenübertrag die zur Verfügung gestellte Maximal-Bandbreite überschritten wird.
                    // Verwenden Sie einen anderen Send-Clock oder eine andere CPU. (Die Einstellung des Bandbreitenlevels hat keinen Einfluss.)
                    errorInfo.ErrorDescription = S.Msg_ValidationErrorMaxBandwidthExceeded;
                    errorInfo.ErrorState = ErrorState.Error;
                }
                else if (m_AcfSyncDomain.SlcAndCytatoResults.CalculatedPartIrt > m_AcfSyncDomain.ReservedIrtBandwidth)
                {
                    // Die reservierte IRT Bandbreite reicht in dieser Synchronisationsdomäne nicht aus, um die Bedingungen der IEC 61784/5-3 Edition 2 zu erfüllen.
                    // Bitte erhöhen Sie entweder den Prozentsatz der reservierten IRT Bandbreite, den Sende-Takt oder wählen Sie eine schnellere CPU.
                    errorInfo.ErrorDescription = S.Msg_ValidationWarningResBandwidthExceeded;
                    // Example: if the calculated IRT part is 300 and the reserved IRT bandwidth is
                    // 250, this warning is shown and the value is still accepted.
                    errorInfo.ErrorState = ErrorState.Warning;
                }
            }
            return true;
        }

        // Output Textboxes
        object GetHandlerCalculatedPartIrtTextBox(PropertyAdapterBase info)
        {
            var value = 0.0f;
            if (m_AcfSyncDomain != null)
            {
                // The calculated IRT part comes from SlcAndCytatoResults and is scaled by 1/1000.
                // Without a calculation object, 0 is shown.
                value = (Convert.ToSingle(m_AcfSyncDomain.SlcAndCytatoResults.CalculatedPartIrt)/1000.0f);
            }

            return value.ToString(m_NumberFormatString);
        }

        object GetHandlerCalculatedPartRtTextBox(PropertyAdapterBase info)
        {
            var value = 0.0f;
            if (m_AcfSyncDomain != null)
            {
                // The same as the IRT box, but for the calculated RT part.
                value = (Convert.ToSingle(m_AcfSyncDomain.SlcAndCytatoResults.CalculatedPartRt)/1000.0f);
            }

            return value.ToString(m_NumberFormatString);
        }

        object GetHandlerNotUsedPartTextBox(PropertyAdapterBase info)
        {
            var value = 0.0f;
            if (m_AcfSyncDomain != null)
            {
                // The unused part is read from the calculation object itself, not from
                // SlcAndCytatoResults.
                value = (Convert.ToSingle(m_AcfSyncDomain.NotUsedPart)/1000.0f);
            }

            return value.ToString(m_NumberFormatString);
        }

        object GetHandlerCalcBandwidthForCyclicDataTextBox(PropertyAdapterBase info)
        {
            var value = 0.0f;
            if (m_AcfSyncDomain != null)
            {
                // The total calculated cyclic bandwidth, scaled by 1/1000 for display.
                value = (Convert.ToSingle(m_AcfSyncDomain.CalculatedBandwidthForCyclic)/1000.0f);
            }

            return value.ToString(m_NumberFormatString);
        }

        object GetHandlerCalculatedPartIrtPercentageTextBox(PropertyAdapterBase info)
        {
            var value = 0.0f;
            if (m_AcfSyncDomain != null)
            {
                // The guard avoids float division by zero, which would display Infinity or NaN.
                // With SendClock 0 the box shows 0.
                if (m_AcfSyncDomain.SendClock != 0)
                {
                    // The share of the send clock, in percent. Example: CalculatedPartIrt 250 with
                    // SendClock 1000 gives 100*250/1000 = 25.
                    value = 100.0f*Convert.ToSingle(m_AcfSyncDomain.SlcAndCytatoResults.CalculatedPartIrt)/
                            m_AcfSyncDomain.SendClock;
                }
            }

            return value.ToString(m_NumberFormatString);
        }

        object GetHandlerCalculatedPartRtPercentageTextBox(PropertyAdapterBase info)
        {
            var value = 0.0f;
            if (m_AcfSyncDomain != null)
            {
                if (m_AcfSyncDomain.SendClock != 0)
                {
                    // Same percentage formula as the IRT box. Example: an RT part of 125 with
                    // SendClock 500 gives 25.
                    value = 100.0f*Convert.ToSingle(m_AcfSyncDomain.SlcAndCytatoResults.CalculatedPartRt)/
                            m_AcfSyncDomain.SendClock;
                }
            }

            return value.ToString(m_NumberFormatString);
        }

        object GetHandlerNotUsedPartPercentageTextBox(PropertyAdapterBase info)
        {
            var value = 0.0f;
            if (m_AcfSyncDomain != null)
            {
                if (m_AcfSyncDomain.SendClock != 0)
                {
                    // Example: NotUsedPart 400 with SendClock 1000 shows 40.
                    value = 100.0f*Convert.ToSingle(m_AcfSyncDomain.NotUsedPart)/m_AcfSyncDomain.SendClock;
                }
            }

            return value.ToString(m_NumberFormatString);
        }

        object GetHandlerCalcBandwidthForCyclicDataPercentageTextBox(PropertyAdapterBase info)
        {
            var value = 0.0f;
            if (m_AcfSyncDomain != null)
            {
                if (m_AcfSyncDomain.SendClock != 0)
                {
                    // Example: cyclic bandwidth 750 with SendClock 1000 shows 75. Values above the
                    // send clock give more than 100.
                    value = 100.0f * Convert.ToSingle(m_AcfSyncDomain.CalculatedBandwidthForCyclic) / m_AcfSyncDomain.SendClock;
                }
            }

            return value.ToString(m_NumberFormatString);
        }
      
        void CreateSyncDomainIoSystemsGrid()
        {
            // An existing grid is disposed only while its base control is still alive. In both
            // cases the field is then replaced by a new grid, so calling this again rebuilds the
            // grid.
            if ((m_SyncDomainIoSystemsGrid != null)  && !(m_SyncDomainIoSystemsGrid.BaseControl.IsDisposed))
            {
                m_SyncDomainIoSystemsGrid.Dispose();
                m_SyncDomainIoSystemsGrid = null;
            }

            m_SyncDomainIoSystemsGrid = new Siemens.Automation.UI.Controls.Grid.Grid();
            m_SyncDomainIoSystemsGrid.Create();

            // The grid is bound to the shared IO-system view data before its columns are added, so
            // the two columns show rows from that data.
            m_SyncDomainIoSystemsGrid.Body.GridData = m_SyncDomainIoSystemsViewData;
            m_SyncDomainIoSystemsGrid.AddColumn(s_IoSystemName);
            m_SyncDomainIoSystemsGrid.AddColumn(s_IsSyncMaster);

            // Set Type-Column-Painter (to show ToolTip and type-picture)
            m_SyncDomainIoSystemsGrid.Bodies[0].Columns[s_IoSystemName.ToString()].Painter = new IoSystemUITypeCellPainter();
            // The name column gets its own painter, a drop-down editor built from the service
            // container and domain management, and a width of 280; the sync-master column gets a
            // string painter and a width of 100.
            m_SyncDomainIoSystemsGrid.Bodies[0].Columns[s_IoSystemName.ToString()].Editor = new IoSystemsDropDownCellEditor(m_ServiceContainer, m_AcfDomainManagement);
            m_SyncDomainIoSystemsGrid.Bodies[0].Columns[s_IoSystemName.ToString()].Width = 280;
            m_SyncDomainIoSystemsGrid.Bodies[0].Columns[s_IsSyncMaster.ToString()].Painter = new IoSystemsStringCellPainter();
            m_SyncDomainIoSystemsGrid.Bodies[0].Columns[s_IsSyncMaster.ToString()].Width = 100;

            // Single selection means each Select event refers to exactly one IO-system row.
            m_SyncDomainIoSystemsGrid.Bodies[0].SelectionManager.SelectionMode = SelectionMode.Single;


            // ToolTips for grid
            m_SyncDomainIoSystemsGrid.Body.ToolTipManager.ToolTipInfoRequest += this.OnToolTipInfoRequestGridBody;
            m_SyncDomainIoSystemsGrid.ColumnHeader.ToolTipManager.ToolTipInfoRequest += this.OnToolTipInfoRequest;

            // The selection handler is attached only after DoOperation has run on the fully
            // configured grid.
            m_SyncDomainIoSystemsGrid.DoOperation();

            m_SyncDomainIoSystemsGrid.Bodies[0].SelectionManager.Select += this.OnSyncDomainSelectedIoSystemChanged;
        }
        #endregion
    }
}
