/*
 * Refreshes cross-reference usages when code blocks or user data types gain or lose links to their
 * interface version roots. The constructor registers four relations, two link kinds for each of
 * the two owner types, and all of them call HandleMultiFBUdtLinkChange with the interface version
 * root, the modified object and the link change. AnalyzeModification stores the data collector in
 * a field before processing links, because the handler reads RecreateInProgress from it, so the
 * handler relies on AnalyzeModification having run first. On an added link, usages are rebuilt for
 * every block outside the library environment that uses a version of that root; on a removed link
 * of a non-deleted object, references are dropped where such a block is the modified object
 * itself.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.XRef.ExtensionContract.DataSource;
using Siemens.Welrator.Lang.CrossReference.XRefUndoRedo;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using System.Linq;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    /// <summary>
    /// Analyser for type instance relations
    /// </summary>
    internal class XRefTypeInstanceLinkChangedAnalyzer : LinkChangeModelAnalyzerBase
    {
        /// <summary>
        /// Set on each AnalyzeModification call and read by the handler; it stays null until the
        /// first call.
        /// </summary>
        private IXRefDataCollector m_DataCollector;

        public override IEnumerable<string> RelevantTypes
        {
            get
            {
                // A new list is built on each read.
                var relevantTypes = new List<string>();
                relevantTypes.Add(CodeBlockData.FullName);
                relevantTypes.Add(DataBlockData.FullName);
                relevantTypes.Add(UserTypeData.FullName);
                relevantTypes.Add(InterfaceVersionRootData.FullName);
                return relevantTypes;
            }
        }

        protected override bool IsModifiedObjectCreated(ICoreObject modifiedObject, IModelChanges modelChanges)
        {
            // Creation is never handled as a modification by this analyzer.
            return false;
        }

        public XRefTypeInstanceLinkChangedAnalyzer()
        {
            // The link destination is the interface version root and the modified object is the
            // block or udt that owns it.
            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(typeof(UserTypeData), typeof(InterfaceVersionRootData), BlockInterfaceBaseData.BlockToVersionElements,
                (modified, linkchange) => HandleMultiFBUdtLinkChange(linkchange.LinkDestination, modified, linkchange)));
            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(typeof(CodeBlockData), typeof(InterfaceVersionRootData), BlockInterfaceBaseData.BlockToVersionElements,
                (modified, linkchange) => HandleMultiFBUdtLinkChange(linkchange.LinkDestination, modified, linkchange)));
            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(typeof(UserTypeData), typeof(InterfaceVersionRootData), BlockInterfaceBaseData.CurrentLibraryInterface,
                (modified, linkchange) => HandleMultiFBUdtLinkChange(linkchange.LinkDestination, modified, linkchange)));
            m_HandableLinkRelations.Add(new ObjectFrameLinkRelation(typeof(CodeBlockData), typeof(InterfaceVersionRootData), BlockInterfaceBaseData.CurrentLibraryInterface,
                (modified, linkchange) => HandleMultiFBUdtLinkChange(linkchange.LinkDestination, modified, linkchange)));
        }

        protected override void AnalyzeModification(ICoreObject modifiedObject, IObjectChanges changes,
            IXRefDataCollector dataCollector, IModelChanges modelChanges)
        {
            // Must be stored before ProcessLinkChanges, because the handler reads this field while
            // processing the links.
            m_DataCollector = dataCollector;
            ProcessLinkChanges(modifiedObject, changes, m_HandableLinkRelations, modelChanges);
        }

        private bool HandleMultiFBUdtLinkChange(ICoreObject udtIvrd, ICoreObject udt, ILinkChange linkchange)
        {
            if (linkchange.IsAdded)
            {
                // Each version that uses this interface root is visited.
                foreach (ICoreObject version in udtIvrd.GetLinkedObjects(InterfaceVersionRootData.UsedByVersions))
                {
                    var blockSources = new List<ICoreObject>();

                    // A version's own block is preferred; only when it has none are its library
                    // blocks used, and a version with neither is skipped.
                    var blockOfThisVersion = version.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                    if (blockOfThisVersion is null)
                    {
                        var libraryBlocksOfThisVersion = version.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks);
                        if (libraryBlocksOfThisVersion is null)
                        {
                            continue;
                        }

                        if (libraryBlocksOfThisVersion.Count == 0)
                        {
                            continue;
                        }

                        blockSources.AddRange(libraryBlocksOfThisVersion.ToArray());
                    }
                    else
                    {
                        blockSources.Add(blockOfThisVersion);
                    }
                        
                    foreach (var block in blockSources)
                    {
                        // Blocks inside the library environment get no usage refresh.
                        if (!IecplUtilities.IsInsideLibaryEnvironment(block))
                        {
                            // A fresh handler is created for each block.
                            var updateHandler = new XRefUndoRedoBulkHandler();
                            // Recreate context while the collector is rebuilding cross-references,
                            // normal model-change context otherwise.
                            var context =
                                m_DataCollector.RecreateInProgress
                                ? XrefModelChangeSynchronizeTypes.XrefRecreate
                                : XrefModelChangeSynchronizeTypes.ModelChange;

                            updateHandler.FillUsagesByInterface(block, //This old block, the source block of interface
                                context,
                                udt);
                        }
                    }
                }

                return true;
            }
            
            // A removed link on an object that is already deleted falls through and returns false.
            if (linkchange.IsRemoved && !udt.IsDeleted)
            {
                foreach (ICoreObject version in udtIvrd.GetLinkedObjects(InterfaceVersionRootData.UsedByVersions))
                {
                    var blockSources = new List<ICoreObject>();
                    var blockOfThisVersion = version.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                    if (blockOfThisVersion is null)
                    {
                        var libraryBlocksOfThisVersion = version.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks);
                        if (libraryBlocksOfThisVersion is null)
                        {
                            continue;
                        }

                        if (libraryBlocksOfThisVersion.Count == 0)
                        {
                            continue;
                        }

                        blockSources.AddRange(libraryBlocksOfThisVersion.ToArray());
                    }
                    else
                    {
                        blockSources.Add(blockOfThisVersion);
                    }

                    foreach (var block in blockSources)
                    {
                        if (block != null)
                        {
                            // References are removed only when a version's block is the modified
                            // object itself; if several blocks match, the removal runs once for
                            // each match.
                            if (block.Id.Equals(udt.Id))
                            {
                                IecplXRefSupportUtil.LoadXRefDataSourceService(udt).RemoveReferencesOfSourceObject(udt);
                            }
                        }
                    }
                }

                return true;
            }
            // Link changes that are neither added nor removed, and removals on deleted objects,
            // are reported as not handled.
            return false;
        }
    }
}
