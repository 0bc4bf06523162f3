/*
 * Builds the printed "program settings" section in two passes. InitStructure asks the controller,
 * the failsafe data and the failsafe info for each setting and stores the results as text in a
 * tree of print nodes with five branches. LayoutStructure then reads that tree back by numeric
 * paths and writes a key/value table, plus a block-number range table when fixed ranges are used.
 * InitStructure must run before LayoutStructure, because the layout reads both the node tree and
 * the IsSafetyModeTimerConfigurable flag that InitStructure sets. Any setting that cannot be read
 * prints as "??".
 */
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Printing.Resources;
using System.Xml;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Content and layout of the settings printing engine
    /// </summary>
    internal class StructureSettings : Structure
    {
        /// <summary>
        /// Function to get the content Prefix of this class
        /// </summary>
        /// <returns>Prefix as string</returns>
        protected override string GetContentPrefix()
        {
            return "_1_2_ProgramSettings";
        }

        /// <summary>
        /// Set in InitStructure and read in LayoutStructure, so it holds its default of false until
        /// InitStructure has run. It decides whether the timeout column and its value are written.
        /// </summary>
        private bool IsSafetyModeTimerConfigurable { get; set; }

        /// <summary>
        /// InitStructure function
        /// </summary>
        protected override void InitStructure()
        {
            // The controller, the failsafe data and the failsafe info are fetched once here and
            // passed to every getter below. The getters return "??" rather than throw when the
            // controller, the failsafe data or the failsafe info is null;
            // GetAssignmentOfFailsafeBlockNumbers checks only the failsafe info for null.
            var coController = ComponentProvider.ControllerTarget;
            var failsafeData = ComponentProvider.FailsafeData;
            var coFailsafeInfo = ComponentProvider.FailsafeInfo;

            RootNode = CreatePrintNode("Root");

            RootNode.Add(CreatePrintElementWithKey(Master.Settings_Header));

            // Create main Branches Node
            IPrintNode mainInfo = CreatePrintNode("MainInfo");
            // The branches are added in a fixed order: 0 MainInfo, 1 ConfiguredTimeOutInfo, 2
            // AssignmentInfo, 3 SafeSysVersionInfo, 4 VarFComunicationInfo. LayoutStructure reads
            // them with paths whose first number follows this order ("1 0" for the timeout, "4 0"
            // for variable communication), so reordering these adds changes what each path finds.
            RootNode.AddPrintNode(mainInfo);
            IPrintNode configuredTimeoutInfo = CreatePrintNode("ConfiguredTimeOutInfo");
            RootNode.AddPrintNode(configuredTimeoutInfo);
            IPrintNode assignmentNode = CreatePrintNode("AssignmentInfo");
            RootNode.AddPrintNode(assignmentNode);
            IPrintNode safeSysVersionInfo = CreatePrintNode("SafeSysVersionInfo");
            RootNode.AddPrintNode(safeSysVersionInfo);
            IPrintNode varFComunicationInfoInfo = CreatePrintNode("VarFComunicationInfo");
            RootNode.AddPrintNode(varFComunicationInfoInfo);

            string safetyModeCanBeDeactivated = GetSafetyModeCanBeDisabled(coController);
            // This is always the first element of MainInfo, which the layout reads as "0 0".
            mainInfo.Add(CreatePrintElementWithKeyValue(Master.Settings_SafetyModeCanBeDeactivated, safetyModeCanBeDeactivated));

            IsSafetyModeTimerConfigurable = IsSafetyModeTimeoutConfigurable();
            // The timeout element is added only when the method returns true. It does not check
            // IsPlusCpu, so on a CPU that is not a Plus CPU the element can exist while
            // IsSafetyModeTimerConfigurable is false and the layout skips it.
            if(GetConfiguredSafetyModeTimeout(out string configuredTimeout))
            {
                configuredTimeoutInfo.Add(CreatePrintElementWithKeyValue(Master.Settings_ConfiguredSafetyModeTimeout, configuredTimeout));
            }

            // Only classic CPUs get a second MainInfo element, which the layout reads as "0 1"
            // under the same IsClassicCpu check.
            if(IsClassicCpu)
            {
                string safetyLocalData = GetLocaldataLength(failsafeData, coFailsafeInfo);
                mainInfo.Add(CreatePrintElementWithKeyValue(Master.Settings_SafetyLocalData, safetyLocalData));
            }

            string assignmentOfFailsafeBlockNumbers = GetAssignmentOfFailsafeBlockNumbers(failsafeData, coFailsafeInfo);
            assignmentNode.Add(CreatePrintElementWithKeyValue(Master.Settings_AssignmentOfFailsafeSystemBlockNumbers, assignmentOfFailsafeBlockNumbers));

            // The range table is built only when the returned text equals
            // Master.Settings_FixedRange, which GetAssignmentOfFailsafeBlockNumbers returns when
            // automatic block numbers are off. The "??" and system-managed results leave
            // AssignmentInfo without a child node.
            if (assignmentOfFailsafeBlockNumbers == Master.Settings_FixedRange)
            {
                IPrintNode rangeInfo = CreatePrintNode("RangeInfo");
                assignmentNode.AddPrintNode(rangeInfo);

                // RangeInfo holds four rows of three strings each: the title row, then FB, FC and
                // DB, each as type, from and to. In the layout these become paths "2 0 r c", with
                // r from 0 to 3 and c from 0 to 2.
                string[] info = { Master.Settings_BlockType, Master.Settings_BlockNumberFrom, Master.Settings_BlockNumberTo };
                rangeInfo.Add(CreatePrintElementWithObject(info));

                string fbFrom = GetNumberAreaFbFrom(failsafeData, coController);
                string fbTo = GetNumberAreaFbTo(failsafeData, coController);
                string[] info1 = { Master.Settings_FB, fbFrom, fbTo };
                rangeInfo.Add(CreatePrintElementWithObject(info1));

                string fcFrom = GetNumberAreaFcFrom(failsafeData, coController);
                string fcTo = GetNumberAreaFcTo(failsafeData, coController);
                string[] info2 = { Master.Settings_FC, fcFrom, fcTo };
                rangeInfo.Add(CreatePrintElementWithObject(info2));

                string dbFrom = GetNumberAreaDbFrom(failsafeData, coController);
                string dbTo = GetNumberAreaDbTo(failsafeData, coController);
                string[] info3 = { Master.Settings_DB, dbFrom, dbTo };
                rangeInfo.Add(CreatePrintElementWithObject(info3));
            }

            // The version comes from the last compile, not from the current project state.
            var safetySystemVersion = ComponentProvider.FailsafePrintDataEngine.SafetySystemVersionOfLastCompile;
            safeSysVersionInfo.Add(CreatePrintElementWithKeyValue(Master.Settings_SafetySystemVersion, safetySystemVersion));

            // VarFComunicationInfo stays empty unless the CPU supports variable IDs.
            // LayoutStructure recomputes the same check to decide whether to print column "4 0".
            if(GetVariableCommunicationIdsSupported(coController))
            {
                string variableCommunicationEnabled = GetVariableFCommunicationIsEnabled(coController);
                varFComunicationInfoInfo.Add(CreatePrintElementWithKeyValue(Master.Settings_VarCommunicationEnabled, variableCommunicationEnabled));
            }
        }

        /// <summary>
        /// LayOut Structure with XmlDocument
        /// </summary>
        /// <param name="clientContentDocument">ContentDocument of informations</param>
        protected override void LayoutStructure(IClientContentDocument clientContentDocument)
        {
            // With no target document nothing is written; this is not treated as an error.
            if (clientContentDocument == null)
            {
                return;
            }

            ClientContentItem contentItemHeader = BasicPrintContent.GetHeader2(GetKey("0"));
            clientContentDocument.AddClientContentItem(contentItemHeader);

            // ProgramSettings
            string keySettingsSafetyModeLabel = GetKey("0 0");
            string valueSettingsSafetyModeLabel = GetValue("0 0");

            // The "--" defaults are never printed, because the columns and values that would use
            // them are written under the same conditions that replace them.
            string keyLocalDataLabel = "--";
            string valueLocalDataLabel = "--";
            if (IsClassicCpu)
            {
                keyLocalDataLabel = GetKey("0 1");
                valueLocalDataLabel = GetValue("0 1");
            }

            string keyTimeoutLabel = "--";
            string valueTimeoutLabel = "--";
            if (IsSafetyModeTimerConfigurable)
            {
                keyTimeoutLabel = GetKey("1 0");
                valueTimeoutLabel = GetValue("1 0");
            }

            string keySettingsRangeOfFsUnitsLabel = GetKey("2 0");
            string valueSettingsRangeOfFsUnitsLabel = GetValue("2 0");

            string keySafetySystemVersionLabel = GetKey("3 0");
            string valueSafetySystemVersionLabel = GetValue("3 0");

            string keyVariableCommunicationEnabled = GetKey("4 0");
            string valueVariableCommunicationEnabled = GetValue("4 0");

            // The check is evaluated again here rather than stored by InitStructure. It must give
            // the same answer as in InitStructure so that the column and its value appear
            // together.
            bool variableCommunicationIdsSupported = GetVariableCommunicationIdsSupported(ComponentProvider.ControllerTarget);

            #region ContentItem2
            // Builds a one-row key/value table. The columns in RootColumns and the cells in
            // LeafRow are written under identical conditions in the same order, so each value
            // lands under its own label. Example: on a classic CPU with the timer not configurable
            // and no variable IDs, both parts contain four entries (safety mode, local data,
            // range, version).
            XmlWriter xmlSettings = clientContentDocument.CreateClientContentItem(GetContentItemId("ProgramSettings"));
            BasicPrintContent.WriteSingleFragmentTable(xmlSettings, IntendedLayout.KeyValue);
            xmlSettings.WriteStartElement("RootColumns");
            // Each label column is given width "50" with unit "mm".
            BasicPrintContent.WriteLeafColumnDescription(xmlSettings, keySettingsSafetyModeLabel, "50", "left", "mm", "true");
            if (IsClassicCpu)
            {
                BasicPrintContent.WriteLeafColumnDescription(xmlSettings, keyLocalDataLabel, "50", "left", "mm", "true");
            }

            if (IsSafetyModeTimerConfigurable)
            {
                BasicPrintContent.WriteLeafColumnDescription(xmlSettings, keyTimeoutLabel, "50", "left", "mm", "true");
            }

            BasicPrintContent.WriteLeafColumnDescription(xmlSettings, keySettingsRangeOfFsUnitsLabel, "50", "left", "mm", "true");
            BasicPrintContent.WriteLeafColumnDescription(xmlSettings, keySafetySystemVersionLabel, "50", "left", "mm", "true");
            if (variableCommunicationIdsSupported)
            {
                BasicPrintContent.WriteLeafColumnDescription(xmlSettings, keyVariableCommunicationEnabled, "50", "left", "mm", "true");
            }

            xmlSettings.WriteEndElement();
            xmlSettings.WriteStartElement("LeafRow");
            BasicPrintContent.WriteTextCellSimpleTextLine(xmlSettings, valueSettingsSafetyModeLabel);
            if (IsClassicCpu)
            {
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlSettings, valueLocalDataLabel);
            }

            if (IsSafetyModeTimerConfigurable)
            {
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlSettings, valueTimeoutLabel);
            }

            BasicPrintContent.WriteTextCellSimpleTextLine(xmlSettings, valueSettingsRangeOfFsUnitsLabel);
            BasicPrintContent.WriteTextCellSimpleTextLine(xmlSettings, valueSafetySystemVersionLabel);

            if (variableCommunicationIdsSupported)
            {
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlSettings, valueVariableCommunicationEnabled);
            }

            xmlSettings.WriteEndElement();
            // There is no matching WriteStartElement for this call in this method, so it closes
            // the element that WriteSingleFragmentTable left open before the item is added.
            xmlSettings.WriteEndElement();
            clientContentDocument.AddClientContentItem(xmlSettings);

            // RangeInfo
            IPrintNode assignmentNode = GetNode("2");
            // AssignmentInfo gets a child only when InitStructure created RangeInfo, so a count of
            // 1 means fixed ranges are in use and the range paths exist.
            var nodeCount = GetNodeCount(assignmentNode);
            if (nodeCount == 1)
            {
                // Row 0 holds the three column titles, and rows 1 to 3 hold the FB, FC and DB
                // data. Within each row, cell 1 is the value InitStructure stored as "from" and
                // cell 2 the value it stored as "to".
                string valueTitleBlockType = GetStringData("2 0 0 0");
                string valueTitleNumberFrom = GetStringData("2 0 0 1");
                string valueTitleNumberTo = GetStringData("2 0 0 2");
                string valueRangeFbBlockType = GetStringData("2 0 1 0");
                string valueRangeFbNumberTo = GetStringData("2 0 1 1");
                string valueRangeFbNumberFrom = GetStringData("2 0 1 2");
                string valueRangeFcBlockType = GetStringData("2 0 2 0");
                string valueRangeFcNumberTo = GetStringData("2 0 2 1");
                string valueRangeFcNumberFrom = GetStringData("2 0 2 2");
                string valueRangeDbBlockType = GetStringData("2 0 3 0");
                string valueRangeDbNumberTo = GetStringData("2 0 3 1");
                string valueRangeDbNumberFrom = GetStringData("2 0 3 2");

                XmlWriter xmlRangeInfo = clientContentDocument.CreateClientContentItem(GetContentItemId("RangeInfo"));
                BasicPrintContent.WriteSingleFragmentTable(xmlRangeInfo, IntendedLayout.Table);
                xmlRangeInfo.WriteStartElement("RootColumns");
                BasicPrintContent.WriteLeafColumnDescription(xmlRangeInfo, valueTitleBlockType, "50");
                BasicPrintContent.WriteLeafColumnDescription(xmlRangeInfo, valueTitleNumberFrom, "50");
                BasicPrintContent.WriteLeafColumnDescription(xmlRangeInfo, valueTitleNumberTo, "50");
                xmlRangeInfo.WriteEndElement();
                xmlRangeInfo.WriteStartElement("LeafRow");
                // The cells are written in path order 0, 1, 2, which matches the title columns
                // whatever the local variable names say.
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlRangeInfo, valueRangeFbBlockType);
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlRangeInfo, valueRangeFbNumberTo);
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlRangeInfo, valueRangeFbNumberFrom);
                xmlRangeInfo.WriteEndElement();
                xmlRangeInfo.WriteStartElement("LeafRow");
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlRangeInfo, valueRangeFcBlockType);
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlRangeInfo, valueRangeFcNumberTo);
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlRangeInfo, valueRangeFcNumberFrom);
                xmlRangeInfo.WriteEndElement();
                xmlRangeInfo.WriteStartElement("LeafRow");
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlRangeInfo, valueRangeDbBlockType);
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlRangeInfo, valueRangeDbNumberTo);
                BasicPrintContent.WriteTextCellSimpleTextLine(xmlRangeInfo, valueRangeDbNumberFrom);
                xmlRangeInfo.WriteEndElement();
                //finish with cell close of rangeNode:
                xmlRangeInfo.WriteEndElement();
                clientContentDocument.AddClientContentItem(xmlRangeInfo);
            }
            #endregion
        }

        /// <summary>
        /// All four conditions must hold. The &amp;&amp; chain reads fProgramSettings only after
        /// FProgramSettingsExist has returned true, and it adds the IsPlusCpu requirement that
        /// GetConfiguredSafetyModeTimeout does not check.
        /// </summary>
        private bool IsSafetyModeTimeoutConfigurable()
        {
            return FProgramSettingsExist(out IFProgramSettings fProgramSettings) &&
                   fProgramSettings.FeatureIsSupported(SafetyFeature.ExtendedSafetyOdtMonitoringTime) &&
                   fProgramSettings.SafetyModeCanBeDisabled &&
                   IsPlusCpu;
        }

        /// <summary>
        /// The output is "??" only when no program settings exist. Otherwise it is the timeout as
        /// text, even when the method returns false and the caller ignores it.
        /// </summary>
        private bool GetConfiguredSafetyModeTimeout(out string configuredTimeout)
        {
            configuredTimeout = "??";

            if (!FProgramSettingsExist(out IFProgramSettings fProgramSettings))
            {
                return false;
            }

            configuredTimeout = fProgramSettings.SafetyModeDeactivationTimeOut.ToString();

            return fProgramSettings.FeatureIsSupported(SafetyFeature.ExtendedSafetyOdtMonitoringTime) && fProgramSettings.SafetyModeCanBeDisabled;
        }

        /// <summary>
        /// Returns "??" both when no IFCpu can be made from the controller and when that CPU has no
        /// program settings. Otherwise it returns the localized yes or no text.
        /// </summary>
        private string GetSafetyModeCanBeDisabled(ICoreObject coController)
        {
            if (!FailsafeObjectFactory.TryCreate(coController, out IFCpu iCpu))
            {
                return "??";
            }

            if (!iCpu.HasFProgramSettings)
            {
                return "??";
            }

            if (!iCpu.FProgramSettings.SafetyModeCanBeDisabled)
            {
                return Master.Settings_SafetyModeCanBeDeactivatedNo;
            }

            return Master.Settings_SafetyModeCanBeDeactivatedYes;
        }

        /// <summary>
        /// Each step of the &amp;&amp; chain runs only if the one before succeeded, so a controller
        /// that is not an F-CPU, or that has no program settings, simply yields false.
        /// </summary>
        private bool GetVariableCommunicationIdsSupported(ICoreObject coController)
        {
            return FailsafeObjectFactory.TryCreate(coController, out IFCpu iCpu) &&
                   iCpu.HasFProgramSettings &&
                   iCpu.FProgramSettings.FeatureIsSupported(SafetyFeature.VariableIds);
        }

        /// <summary>
        /// The null-conditional call makes a null coFailsafeInfo return "??". failsafeData is not
        /// checked for null here and is used directly. The result doubles as the switch for the
        /// range table in InitStructure.
        /// </summary>
        private string GetAssignmentOfFailsafeBlockNumbers(IFailsafeData failsafeData, ICoreObject coFailsafeInfo)
        {
            IFailsafeInfo failsafeInfo = coFailsafeInfo?.GetAttributeSet<IFailsafeInfo>();

            if(failsafeInfo == null)
            {
                return "??";
            }

            if(!failsafeData.GetAutomaticBlockNumbers(failsafeInfo))
            {
                return Master.Settings_FixedRange;
            }

            return Master.Settings_SystemManaged;
        }

        /// <summary>
        /// Follows the same pattern as GetSafetyModeCanBeDisabled but returns the generic
        /// Master.Global_Yes and Master.Global_No texts.
        /// </summary>
        private string GetVariableFCommunicationIsEnabled(ICoreObject coController)
        {
            if (!FailsafeObjectFactory.TryCreate(coController, out IFCpu iCpu))
            {
                return "??";
            }

            if (!iCpu.HasFProgramSettings)
            {
                return "??";
            }

            if (!iCpu.FProgramSettings.VariableCommunicationEnabled)
            {
                return Master.Global_No;
            }

            return Master.Global_Yes;
        }

        /// <summary>
        /// GetNumberAreaFbFrom and the five getters after it are identical except for the failsafe
        /// data call they make. Each checks both inputs for null and returns "??" when the reported
        /// number is negative. Example: -1 gives "??", 0 gives "0", 100 gives "100".
        /// </summary>
        private string GetNumberAreaFbFrom(IFailsafeData failsafeData, ICoreObject coController)
        {
            if(failsafeData == null)
            {
                return "??";
            }

            if(coController == null)
            {
                return "??";
            }

            // Unlike the TryCreate calls above, Create<IFCpu> is used directly, and its result is
            // passed on without a check. The returned bool of the failsafe data call is ignored,
            // so only the sign of the out value decides between "??" and a number.
            failsafeData.GetFailsafeNumberAreaFbFrom(FailsafeObjectFactory.Create<IFCpu>(coController), out int numberAreaFrom);
            if (numberAreaFrom < 0)
            {
                return "??";
            }

            return numberAreaFrom.ToString();
        }

        private string GetNumberAreaFbTo(IFailsafeData failsafeData, ICoreObject coController)
        {
            if (failsafeData == null)
            {
                return "??";
            }

            if (coController == null)
            {
                return "??";
            }

            failsafeData.GetFailsafeNumberAreaFbTo(FailsafeObjectFactory.Create<IFCpu>(coController), out int numberAreaTo);
            if (numberAreaTo < 0)
            {
                return "??";
            }

            return numberAreaTo.ToString();
        }

        private string GetNumberAreaFcFrom(IFailsafeData failsafeData, ICoreObject coController)
        {
            if (failsafeData == null)
            {
                return "??";
            }

            if (coController == null)
            {
                return "??";
            }

            failsafeData.GetFailsafeNumberAreaFcFrom(FailsafeObjectFactory.Create<IFCpu>(coController), out int numberAreaFrom);
            if (numberAreaFrom < 0)
            {
                return "??";
            }

            return numberAreaFrom.ToString();
        }

        private string GetNumberAreaFcTo(IFailsafeData failsafeData, ICoreObject coController)
        {
            if (failsafeData == null)
            {
                return "??";
            }

            if (coController == null)
            {
                return "??";
            }

            failsafeData.GetFailsafeNumberAreaFcTo(FailsafeObjectFactory.Create<IFCpu>(coController), out int numberAreaTo);
            if (numberAreaTo < 0)
            {
                return "??";
            }

            return numberAreaTo.ToString();
        }

        private string GetNumberAreaDbFrom(IFailsafeData failsafeData, ICoreObject coController)
        {
            if (failsafeData == null)
            {
                return "??";
            }

            if (coController == null)
            {
                return "??";
            }

            failsafeData.GetFailsafeNumberAreaDbFrom(FailsafeObjectFactory.Create<IFCpu>(coController), out int numberAreaFrom);
            if (numberAreaFrom < 0)
            {
                return "??";
            }

            return numberAreaFrom.ToString();
        }

        private string GetNumberAreaDbTo(IFailsafeData failsafeData, ICoreObject coController)
        {
            if (failsafeData == null)
            {
                return "??";
            }

            if (coController == null)
            {
                return "??";
            }

            failsafeData.GetFailsafeNumberAreaDbTo(FailsafeObjectFactory.Create<IFCpu>(coController), out int numberAreaTo);
            if (numberAreaTo < 0)
            {
                return "??";
            }

            return numberAreaTo.ToString();
        }

        /// <summary>
        /// Returns the local data size as a count followed by a unit word, or "??" when any input
        /// is missing or the reported size is negative.
        /// </summary>
        private string GetLocaldataLength(IFailsafeData failsafeData, ICoreObject coFailsafeInfo)
        {
            if(failsafeData == null)
            {
                return "??";
            }

            if(coFailsafeInfo == null)
            {
                return "??";
            }

            // The size is available only through IFailsafeDataInternal. Failsafe data that does
            // not implement that interface gives "??" instead of an exception.
            if(!(failsafeData is IFailsafeDataInternal failsafeDataInternal))
            {
                return "??";
            }

            IFailsafeInfo failsafeInfo = coFailsafeInfo.GetAttributeSet<IFailsafeInfo>();

            if (failsafeInfo == null)
            {
                return "??";
            }

            int numberOfBytes = failsafeDataInternal.GetLocaldataLength(failsafeInfo);
            if (numberOfBytes < 0)
            {
                return "??";
            }

            // Only exactly 1 uses the singular word. For example, 1 gives "1 " + Settings_Byte,
            // while 0 and 8 give "0 " and "8 " + Settings_Bytes.
            string address = numberOfBytes == 1 ? Master.Settings_Byte : Master.Settings_Bytes;

            return $"{numberOfBytes} {address}";
        }
    }
}
