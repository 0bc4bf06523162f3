using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program
{
    /// <summary>
    /// Rule, dass ein Anwender keine Programmierbausteine aufruft, welche die Unsupported-Version besitzen
    /// </summary>
    internal class CheckForUnsupportedLibraryTypeDisplayVersion : ISemanticRule
    {
        /// <summary>
        /// Service um die unsupported TypeValues zu ermitteln
        /// </summary>
        private readonly ILibraryDisplayVersionSerivce m_LibraryDisplayVersionService;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="libraryDisplayVersionService"></param>
        public CheckForUnsupportedLibraryTypeDisplayVersion(ILibraryDisplayVersionSerivce libraryDisplayVersionService)
        {
            if (libraryDisplayVersionService == null)
                throw new ArgumentNullException(nameof(libraryDisplayVersionService));

            m_LibraryDisplayVersionService = libraryDisplayVersionService;
        }

        /// <inheritdoc />
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentCpu == null)
                throw new ArgumentException($"{nameof(context)}.{nameof(context.CurrentCpu)} must not be null!");

            if (context.PlainTrees == null)
                throw new ArgumentException($"{nameof(context)}.{nameof(context.PlainTrees)} must not be null!");

            List<IFeedbackEntry> errors = new List<IFeedbackEntry>();

            Dictionary<Guid, IPlainCallable> usedCallableMap = GetUsedPlainLibraryCallables(context);
            // The list is materialized once because it is enumerated several times below,
            // including a Select and Single per multi-instance member.
            IEnumerable<LibraryTypeDefinition> unsupportedVersions = m_LibraryDisplayVersionService.GetCurrentConfiguredUnsupportedVersions(context.CurrentCpu).ToList();

            // Holds version Guids already reported from direct calls, so the multi-instance pass
            // does not report the same type a second time.
            HashSet<Guid> alreadyReportedUnsupportedGuids = new HashSet<Guid>();

            // Direct calls must run first; the multi-instance pass relies on the set they fill.
            CheckForCalledUnsupportedLibraryTypes(context, usedCallableMap, unsupportedVersions, errors, alreadyReportedUnsupportedGuids);

            CheckForUnsupportedMultiInstanceLibraryTypes(context, unsupportedVersions, errors, alreadyReportedUnsupportedGuids);

            return errors;
        }

        /// <summary>
        /// Check für direkt aufgerufene unsupported Library-Bausteien
        /// </summary>
        /// <param name="context">Der Semantic-Context</param>
        /// <param name="usedCallableMap">der Map der verwendeten LibraryCallables</param>
        /// <param name="unsupportedVersions">die gelisteten Unsupported-Versionen</param>
        /// <param name="errors">die aktuelle Fehlerliste</param>
        /// <param name="alreadyReportedUnsupportedGuids">Set aller bereits als Unsupported gemeldeten Guids</param>
        private void CheckForCalledUnsupportedLibraryTypes(ISemanticContext context, Dictionary<Guid, IPlainCallable> usedCallableMap, IEnumerable<LibraryTypeDefinition> unsupportedVersions,
            List<IFeedbackEntry> errors, HashSet<Guid> alreadyReportedUnsupportedGuids)
        {
            foreach (LibraryTypeDefinition unsupportedVersion in unsupportedVersions)
            {
                if (usedCallableMap.ContainsKey(unsupportedVersion.TypeVersionDefinition.TypeGuid))
                {
                    // One error per call site, so a type called in three networks yields three
                    // entries, each pointing at its own block, runtime group and network number.
                    foreach (IFNode usedCallsOfUnsupportedVersion in usedCallableMap[unsupportedVersion.TypeVersionDefinition.TypeGuid].AllCallsOfCallable)
                    {
                        IFeedbackEntry blockSectionFeedbackEntry =
                            CreateFeedbackEntry(context.CurrentCpu, FeedbackEntryFactory.CreateBlockSection(FeedbackType.Error, usedCallsOfUnsupportedVersion.ParentBlock.FBlock, usedCallsOfUnsupportedVersion.ParentBlockContent.FRuntimegroup),
                                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(usedCallsOfUnsupportedVersion.ParentBlock.FBlock, usedCallsOfUnsupportedVersion.FNet.NetworkDisplayNumber), unsupportedVersion.DisplayName);
                        errors.Add(blockSectionFeedbackEntry);
                        // The set stores the version Guid, while the call lookup above keys on the
                        // type Guid; the multi-instance pass compares version Guids.
                        alreadyReportedUnsupportedGuids.Add(unsupportedVersion.TypeVersionDefinition.VersionDefinition.Guid);
                    }
                }
                else if (unsupportedVersion.DisplayName == "ACK_OP" && context.CurrentCpu.FProgramSettings.SafetyModeCanBeDisabled && !context.CurrentCpu.FProgramSettings.DisabledSafetyModeTimeoutSupported)
                {
                    //ACK_OP muss im TimeoutHandling verbaut sein, wenn das Abschalten möglich ist + Timeout erwünscht, dann ist aber irgendwas falsch gelaufen
                    IFeedbackEntry cpuSectionFeedbackEntry = CreateFeedbackEntry(context.CurrentCpu, FeedbackEntryFactory.CreateCpuSection(FeedbackType.Warning, context.CurrentCpu), FeedbackEditorDefinitionFactory.CreateEmtpyDefinition(), unsupportedVersion.DisplayName);

                    errors.Add(cpuSectionFeedbackEntry);
                    // The warning also counts as reported, which suppresses multi-instance errors
                    // for this version.
                    alreadyReportedUnsupportedGuids.Add(unsupportedVersion.TypeVersionDefinition.VersionDefinition.Guid);
                }
            }
        }

        /// <summary>
        /// Check für unsupported Bausteintypen der Library im IDB / an den Multi-Instance-Schnittstellen
        /// </summary>
        /// <param name="context">Der Semantic-Context</param>
        /// <param name="unsupportedVersions">die gelisteten Unsupported-Versionen</param>
        /// <param name="errors">die aktuelle Fehlerliste</param>
        /// <param name="alreadyReportedUnsupportedGuids">Set aller bereits als Unsupported gemeldeten Guids</param>
        private void CheckForUnsupportedMultiInstanceLibraryTypes(ISemanticContext context, IEnumerable<LibraryTypeDefinition> unsupportedVersions, 
            List<IFeedbackEntry> errors, HashSet<Guid> alreadyReportedUnsupportedGuids)
        {
            // Only function blocks are scanned, since only they own instance data that can hold
            // multi-instance members.
            foreach (IFBlock aFBlock in context.PlainTrees.SelectMany(t => t.GetAllPlainBlocks()).Where(t => t.FBlock is IFFunctionBlock).Select(t => t.FBlock))
            {
                // Members whose instance block is not an IFBlock or whose extension is not a plain
                // library block are dropped by the OfType filters.
                foreach (IFPlainLibraryBlock dataMemberBlock in aFBlock.BlockInterface.Children.Where(c => c.IsMultiInstance).Select(t => t.MultiInstanceBlock).OfType<IFBlock>().Select(t => t.FBlockExtension).OfType<IFPlainLibraryBlock>())
                {
                    Guid versionGuidOfLibraryBlock = dataMemberBlock.VersionGuid;

                    //nur nochmal melden, wenn nicht bereits ein unsupporteter Versions-Bausteintyp an anderer Stelle gemeldet wurde
                    if (alreadyReportedUnsupportedGuids.Contains(versionGuidOfLibraryBlock))
                        continue;

                    // Single below requires exactly one unsupported entry per version Guid; two
                    // entries with the same Guid would throw.
                    if (unsupportedVersions.Select(u => u.TypeVersionDefinition.VersionDefinition.Guid).Contains(versionGuidOfLibraryBlock))
                    {
                        // Reported against the calling block without a runtime group, and once per
                        // multi-instance member.
                        IFeedbackEntry blockSectionFeedbackEntry =
                            CreateFeedbackEntry(context.CurrentCpu, FeedbackEntryFactory.CreateBlockSectionWithoutRuntimegroupEntry(FeedbackType.Error, aFBlock),
                                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(aFBlock), unsupportedVersions.Single(t => t.TypeVersionDefinition.VersionDefinition.Guid == versionGuidOfLibraryBlock).DisplayName);
                        errors.Add(blockSectionFeedbackEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Erstellt das Feedbackentry
        /// </summary>
        /// <param name="fCpu">Die aktuell zu prüfende CPU</param>
        /// <param name="section">Section in der der fehlerhafte Baustein liegt</param>
        /// <param name="feedbackEditorDefinition">Editor Deteile worin problem behoben werden kann</param>
        /// <param name="displayName">Name des fehlerhaften Bausteins</param>
        /// <returns></returns>
        private IFeedbackEntry CreateFeedbackEntry(IFCpu fCpu, IFeedbackEntry section, IFeedbackEditorDefinition feedbackEditorDefinition, string displayName)
        {
            return FeedbackEntryFactory.CreateFeedbackEntry(section,
                MessageClass.Text,
                FeedbackMessage.UnsupportedInStatistic, //bisher gibt es keinen passenden
                fCpu, feedbackEditorDefinition, displayName);
        }

        /// <summary>
        /// Erzeugt eine Mapping Dictionary mit allen genutzten plain library Bausteinen
        /// </summary>
        /// <param name="context">der aktuellen Semantic-Context</param>
        /// <returns>das erzeugte Dictionary</returns>
        private Dictionary<Guid, IPlainCallable> GetUsedPlainLibraryCallables(ISemanticContext context)
        {
            // Callables are made distinct by called code block, so many call sites of one block
            // collapse into one entry. ToDictionary throws if two distinct blocks share a type
            // Guid.
            return context.PlainTrees.SelectMany(t => t.Callables).Where(t => IsPlainLibraryBlock(t.CalledCodeBlock.FBlockExtension)).Distinct(new LambdaComparer<IPlainCallable>((x, y) => (x.CalledCodeBlock.Equals(y.CalledCodeBlock)), x => x.CalledCodeBlock.GetHashCode()))
                .ToDictionary(t => ((IFLibraryBlock)t.CalledCodeBlock.FBlockExtension).TypeGuid, t => t);
        }

        /// <summary>
        /// Gibt true zurück, wenn der übergebene Bausteini ein plain Library-Baustein ist
        /// </summary>
        /// <param name="block">fblockExtension des Bausteins</param>
        /// <returns>plain library-Baustein</returns>
        private bool IsPlainLibraryBlock(IFBlockExtension block)
        {
            // Only library-origin blocks with the IFblock or FB role count.
            return (block.Role == BlockMainRole.IFblock || block.Role == BlockMainRole.FB) && block.Origin == BlockOrigin.Library;
        }
    }
}
