/*
 * Writes the F-Convert log for one F-CPU, comparing the functional signatures computed before and
 * after a safety upgrade. The constructor stores the old and new signature sets, which are
 * dictionaries keyed by CPU, and resolves the from- and to-version strings once. WriteMessageToLog
 * first checks that both sets exist for FCpu and were calculated successfully. If either check
 * fails, it logs an error plus two hints and stops. Otherwise it logs warnings and both collective
 * signatures, then a block-signature entry with user, periphery and system child sections built by
 * walking the old-version blocks. The remaining members are overrides of LogFormatterBase that
 * supply the log name and enable logging.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FailsafeVersion = Siemens.Welrator.Safety.Printing.FailsafeVersion;

namespace Siemens.Welrator.Safety.Core.Log.Formatter
{
    internal class UpgradeLogFormatter : LogFormatterBase
    {
        #region Data Members
        /// <summary>
        /// Only the entry for FCpu is read. The keys of its BlockSignatures decide which blocks
        /// appear in every section of the log.
        /// </summary>
        private readonly IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> m_OldCalculatedSignaturesStorage;
        /// <summary>
        /// Looked up per block in the user and periphery sections; a block missing here is shown
        /// with signature 0.
        /// </summary>
        private readonly IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> m_NewCalculatedSignaturesStorage;
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        private readonly ILibraryVersionService m_LibraryVersionService;
        /// <summary>
        /// Fallback from-version used when the program's compilation info has no "Safety" version.
        /// </summary>
        private readonly string m_DefaultFromVersion = @"V13 SPx";
        /// <summary>
        /// Resolved once in the constructor, so every log line written by this instance shows the
        /// same from- and to-version text.
        /// </summary>
        private readonly string m_FromVersionAsString;
        private readonly string m_ToVersionAsString;

        #endregion
        #region Properties

        public IIecplTargetPublicFacade IecplTargetPublicFacade { get; }

        #endregion

        #region constructor
        public UpgradeLogFormatter(IFCpu fCpu,
                                   IFailsafeObjectFactory failsafeObjectFactory,
                                   ILogCreator logCreator,
                                   ILogListProvider logListProvider,
                                   IFailsafeLogService failsafeLogService,
                                   IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> oldCalculatedSignaturesStorage,
                                   IDictionary<IFCpu, IFunctionalSignaturesBlockData<uint>> newCalculatedSignaturesStorage,
                                   IFailsafeKnowHowFactory failsafeKnowHowFactory,
                                   ILibraryVersionService libraryVersionService,
                                   IFailsafeReleaseManagementService releaseManagementService,
                                   ISafetyGlobalSettings globalSettings,
                                   IIecplTargetPublicFacade iecplTargetPublicFacade)
            : base(fCpu, failsafeObjectFactory, logCreator, logListProvider, failsafeLogService, releaseManagementService, globalSettings)
        {
            IecplTargetPublicFacade = iecplTargetPublicFacade;

            m_OldCalculatedSignaturesStorage = oldCalculatedSignaturesStorage;

            m_NewCalculatedSignaturesStorage = newCalculatedSignaturesStorage;

            m_LibraryKnowHowPlus = failsafeKnowHowFactory.LibraryKnowHowPlus;

            m_LibraryVersionService = libraryVersionService;

            // Relies on FCpu and ReleaseManagementService already being set, which holds because
            // the base constructor runs before this body.
            m_FromVersionAsString = GetSafetyUpgradeSourceVersion();

            m_ToVersionAsString = GetSafetyToVersion();

        }
        #endregion
        #region public methods

        protected override void WriteMessageToLog(IWriteableLog log)
        {
            // The || chain short-circuits, so each success flag is read only after both
            // TryGetValue calls have succeeded for FCpu.
            if (!m_OldCalculatedSignaturesStorage.TryGetValue(FCpu, out var oldCalSigSt) || !m_NewCalculatedSignaturesStorage.TryGetValue(FCpu, out var newCalSigSt)
                || !oldCalSigSt.CalculatingSignaturesSuccessful || !newCalSigSt.CalculatingSignaturesSuccessful)
            {
                log.Log(GetErrorLogEntryData(GetResourceBasedText("FConvertLogCreationFailed")));

                log.Log(GetInformationLogEntryData(GetResourceBasedText("FConvertLogEnsureCompiledConsistentV15OrHigher", new MultilingualText(m_FromVersionAsString))));

                log.Log(GetInformationLogEntryData(GetResourceBasedText("FConvertLogReferSafetyManual")));
                return;
            }

            log.Log(GetWarningLogEntryData(GetResourceBasedText("FConvertLogSignatureChange")));

            log.Log(GetWarningLogEntryData(GetResourceBasedText("FConvertLogFunctionalIdenticalV15OrHigher", new MultilingualText(m_FromVersionAsString) , new MultilingualText(m_ToVersionAsString))));

            log.Log(GetWarningLogEntryData(GetResourceBasedText("FConvertLogPleaseDocumentV15OrHigher", new MultilingualText(m_ToVersionAsString))));

            // The X format gives unpadded uppercase hex, so a signature of 6699 is written as "
            // 0x1A2B".
            log.Log(GetInformationLogEntryData(GetResourceBasedText("FConvertLogCollectiveFSignature", new MultilingualText(m_FromVersionAsString), 
                                                                    new MultilingualText($" 0x{m_OldCalculatedSignaturesStorage[FCpu].OverallFunctionalSignature:X}"))));
            log.Log(GetInformationLogEntryData(GetResourceBasedText("FConvertLogCollectiveFSignature", new MultilingualText(m_ToVersionAsString),
                                                                    new MultilingualText($" 0x{m_NewCalculatedSignaturesStorage[FCpu].OverallFunctionalSignature:X}"))));

            // This entry is the parent of the user, periphery and system sections and of the two
            // closing lines. Each of those is attached by passing this entry as the parent
            // argument.
            var functionBlocksLog = log.Log(GetInformationLogEntryData(GetResourceBasedText("FConvertLogListOfBlockSignatures")));
            var userBlocksLog = log.Log(GetInformationLogEntryData(GetResourceBasedText("FConvertLogUserBlocks"), functionBlocksLog));
            var blocksOfOldVersion = m_OldCalculatedSignaturesStorage[FCpu].BlockSignatures.Keys.ToList();
            // The same sorted list feeds both the user and periphery loops, so both sections list
            // their blocks in the same order.
            var blocksInvoked = GetBlocksInPnvOrder(blocksOfOldVersion);
            foreach (var fBlock in blocksInvoked)
            {
                LogUserBlocks(fBlock, log, userBlocksLog);
            }

            var peripheryBlocksLog = log.Log(GetInformationLogEntryData(GetResourceBasedText("FConvertLogPeripheryBlocks"), functionBlocksLog));
            foreach (var fBlock in blocksInvoked)
            {
                LogPeripheryIdbBlocks(fBlock, log, peripheryBlocksLog);
            }

            var systemBlocksLog = log.Log(GetInformationLogEntryData(GetResourceBasedText("FConvertLogSystemBlocks"), functionBlocksLog));
            // System blocks are ordered by library display name, or by block name when there is no
            // library info, not by FBlockComparer.
            var blocksInOldVersionOrderedByBlockName = m_OldCalculatedSignaturesStorage[FCpu].BlockSignatures.OrderBy(kvpX => GetLibraryTypeName(kvpX.Key));
            foreach (var oldBlockSignatureKeyValuePair in blocksInOldVersionOrderedByBlockName)
            {
                LogSystemLibraryBlocks(oldBlockSignatureKeyValuePair.Key, log, systemBlocksLog);
            }
            log.Log(GetInformationLogEntryData(GetResourceBasedText("FConvertLogSafetySystemVersion", new MultilingualText(m_LibraryKnowHowPlus.GetCurrentSafetySystemVersionFromStandardLibService(FCpu))), functionBlocksLog));

            log.Log(GetInformationLogEntryData(GetResourceBasedText("FConvertLogOtherInstructionsV15OrHigher", new MultilingualText(m_FromVersionAsString)), functionBlocksLog));
        }

        /// <summary>
        /// Copies the blocks into a new list and sorts that copy with FBlockComparer, so the
        /// caller's list keeps its order.
        /// </summary>
        private List<IFBlock> GetBlocksInPnvOrder(List<IFBlock> unsortedBlocks)
        {
            // Fetch the entries regarding ProgramFolder member, last sorting criterion.
            var blocksInPnvOrder = new List<IFBlock>();
            foreach (var fBlock in unsortedBlocks)
                blocksInPnvOrder.Add(fBlock);

            // Sort the data for the selectables within the folders
            blocksInPnvOrder.Sort(new FBlockComparer());

            return blocksInPnvOrder;
        }

        /// <summary>
        /// True only for an instance DB whose function block has an extension with library origin.
        /// It is used to keep such IDBs out of both the user and system sections.
        /// </summary>
        private bool IsIdbOfLibraryBlock(IFBlock fBlock)
        {
            if (fBlock is IFInstanceDataBlock idb && idb.HasFunctionBlock &&
                idb.FunctionBlock.HasBlockExtension && idb.FunctionBlock.FBlockExtension.Origin == BlockOrigin.Library)
                return true;

            return false;
        }

        /// <summary>
        /// Always true, so this override never switches logging off.
        /// </summary>
        protected override bool IsLoggingActivated()
        {
            return true;
        }

        protected override string GetChangelogNameWithPrefix(string plcName)
        {
            // The prefix comes from CreatePrefix in the base class and is appended after the PLC
            // name.
            return "F-Convert-Log " + plcName + " " + CreatePrefix();
        }

        protected override string GetChangelogName(string plcName)
        {
            return "F-Convert-Log " + plcName;
        }

        #endregion

        #region private methods

        /// <summary>
        /// In UAP there will no changes made on IFBlocks, so Local and Libs isn´t necessary
        /// </summary>
        private void LogUserBlocks(IFBlock fBlock, IWriteableLog log, ILogEntry entryUserBlocks)
        {
            // The indexer throws KeyNotFoundException for a block that is not in the old set.
            // Callers only pass keys taken from that set.
            var kvp = new KeyValuePair<IFBlock, uint>(fBlock, m_OldCalculatedSignaturesStorage[FCpu].BlockSignatures[fBlock]);

            // Lib FBs with UC example (CAU_GTM_C)
            // Workaround for known issue CAU-55776: IDB for FB in Lib does not contain BlockExtension any more
            if (kvp.Key.IsFob ||
                (kvp.Key.HasBlockExtension && kvp.Key.FBlockExtension.Origin == BlockOrigin.Local
                && kvp.Key.FBlockExtension.Group != BlockGroup.Generated && !IsIdbOfLibraryBlock(kvp.Key)))
            {
                // A block absent from the new set prints as 0x0. For example, old 0x1F gives "B1
                // <from>: 0x1F  <to>: 0x0".
                var newVersionOverallSignatureValue = (uint)(m_NewCalculatedSignaturesStorage[FCpu].BlockSignatures.ContainsKey(fBlock) ?
                    (int)m_NewCalculatedSignaturesStorage[FCpu].BlockSignatures[fBlock] : 0);
                log.Log(GetInformationLogEntryData(GetStringBasedText(
                    $"{fBlock.BlockName} {m_FromVersionAsString}: 0x{kvp.Value:X}  {m_ToVersionAsString}: 0x{newVersionOverallSignatureValue:X}"), entryUserBlocks));
            }
        }

        /// <summary>
        /// Lists only blocks whose extension is an IDriverInstance. The parameter named
        /// entryUserBlocks receives the periphery section's parent entry.
        /// </summary>
        private void LogPeripheryIdbBlocks(IFBlock fBlock, IWriteableLog log, ILogEntry entryUserBlocks)
        {
            var kvp = new KeyValuePair<IFBlock, uint>(fBlock, m_OldCalculatedSignaturesStorage[FCpu].BlockSignatures[fBlock]);

            // IDB in periphery part of lib projecting bloc
            if (kvp.Key.HasBlockExtension && kvp.Key.FBlockExtension is IDriverInstance)
            {
                var newVersionOverallSignatureValue = (uint)(m_NewCalculatedSignaturesStorage[FCpu].BlockSignatures.ContainsKey(fBlock) ?
                    (int)m_NewCalculatedSignaturesStorage[FCpu].BlockSignatures[fBlock] : 0);
                log.Log(GetInformationLogEntryData(GetStringBasedText(
                    $"{fBlock.BlockName} {m_FromVersionAsString}: 0x{kvp.Value:X}  {m_ToVersionAsString}: 0x{newVersionOverallSignatureValue:X}"), entryUserBlocks));
            }
        }

        /// <summary>
        /// In UAP there will no changes made on IFBlocks, so Local and Libs isn´t necessary
        /// </summary>
        private void LogSystemLibraryBlocks(IFBlock fromVersionFBlock, IWriteableLog log, ILogEntry entrySystemBlocks)
        {
            // Workaround for known issue CAU-55776: IDB for FB in Lib does not contain BlockExtension any more
            if (fromVersionFBlock.HasBlockExtension && !fromVersionFBlock.IsFob && !IsIdbOfLibraryBlock(fromVersionFBlock)
                && fromVersionFBlock.FBlockExtension.Origin != BlockOrigin.Local && fromVersionFBlock.FBlockExtension.Group != BlockGroup.Generated)
            {
                // Blocks whose extension is not an IFLibraryBlock produce no row.
                if (!(fromVersionFBlock.FBlockExtension is IFLibraryBlock lib))
                    return;

                var typeName = GetLibraryTypeName(fromVersionFBlock);
                // Falls back to the block name when the library display name is empty.
                if (typeName.IsNullOrEmpty())
                {
                    typeName = fromVersionFBlock.BlockName;
                }
                var oldDisplayVersion = GetFromDisplayVersionFromKb(lib);
                // A row is written only when the knowledge base yields a from-version. The
                // to-version may still be an empty string.
                if (!string.IsNullOrEmpty(oldDisplayVersion))
                {
                    log.Log(GetInformationLogEntryData(GetStringBasedText(
                        typeName + @"   " + m_FromVersionAsString + @": " + oldDisplayVersion + @"  " + m_ToVersionAsString + @": " +
                                                                          GetToDisplayVersion(fromVersionFBlock.Name)), entrySystemBlocks));
                }
            }
        }

        private string GetSafetyUpgradeSourceVersion()
        {
            // Reads the "Safety" entry from the compilation info. It is only reached when
            // HasCompilationInfo is true.
            if (FCpu.FailsafeProgram.HasCompilationInfo &&
                FCpu.FailsafeProgram.CompilationInfo.TryGetFailsafeVersion(new List<string>() { "Safety" }, out var failsafeVersionElement))
            {
                return new FailsafeVersion(failsafeVersionElement).ToString();
            }
            return m_DefaultFromVersion;
        }

        private string GetSafetyToVersion()
        {
            return ReleaseManagementService.GetCurrentSafetyProductVersion().DisplayVersion;
        }

        private string GetToDisplayVersion(string blockName)
        {
            // Matches blocks by Name in the current program. SingleOrDefault throws
            // InvalidOperationException if two blocks share the name. No match gives an empty
            // version.
            var to = FCpu.FailsafeProgram.GetAllFBlocks().SingleOrDefault(fBlockX => fBlockX.Name == blockName);
            var libToBlock = to?.FBlockExtension as IFLibraryBlock;

            var displayVersion = string.Empty;
            if (libToBlock != null)
            {
                // A null result from the version service becomes an empty string, so the caller
                // always concatenates a non-null value.
                displayVersion = m_LibraryVersionService.GetVisualizationElementDisplayVersionByTypeGuid(FCpu.ExtractEncapsulatedCoreObject(), libToBlock.TypeGuid, null) ?? string.Empty;
            }
            return displayVersion;
        }

        private string GetLibraryTypeName(IFBlock fBlock)
        {
            // Without an encapsulated IBlock or its PlcLibraryInfo, the block name is returned
            // instead of a library display name.
            var blockType = fBlock.ExtractEncapsulatedBlock<IBlock>();
            if (blockType?.PlcLibraryInfo == null)
            {
                return fBlock.BlockName;
            }
            return blockType.PlcLibraryInfo.DisplayName;
        }

        private string GetFromDisplayVersionFromKb(IFLibraryBlock libBlock)
        {
            // Returns the DisplayVersion of the first input that targets FCpu's family, is not
            // coded, and has a version GUID equal to libBlock's. Returns an empty string when no
            // input matches.
            var inputList = m_LibraryKnowHowPlus.GetInputs(libBlock.LibraryPartDisplayName);
            var displayVersion = string.Empty;
            foreach (var inputElement in inputList)
            {
                if (inputElement.TargetFamilies.Contains(FCpu.TargetFamily)
                    && !inputElement.IsCoded)
                {
                    var libElement = m_LibraryKnowHowPlus.GetLibElementInfo(inputElement);
                    // Both sides are uppercased with the invariant culture, so a lowercase
                    // Guid.ToString() matches an uppercase GUID string from the knowledge base.
                    if (libBlock.VersionGuid.ToString().ToUpper(CultureInfo.InvariantCulture) == libElement.VersionGuid.ToUpper(CultureInfo.InvariantCulture))
                    {
                        displayVersion = inputElement.DisplayVersion;
                        break;
                    }
                }
            }

            return displayVersion;
        }

        #endregion
    }
}
