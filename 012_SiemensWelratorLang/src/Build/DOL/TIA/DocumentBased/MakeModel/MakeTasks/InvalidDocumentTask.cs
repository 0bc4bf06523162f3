/*
 * A make task that checks document nodes for document errors. For each node it finds the matching
 * document by rebuilding the same backslash-joined path-and-name id that DocumentMakeEntity uses,
 * then asks an error service for that document's error infos. Any infos found are logged, and a
 * node is reported as erroneous only when at least one info has Error severity. The task gets its
 * services through IServices. InvalidDocumentTaskDlc builds the task with a Services instance over
 * its working context in CreateImplementation and forwards every IMakeTask member to it.
 */
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeConfiguration;
using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.Editor;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using System.Runtime;
using System.IO;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.MakeModel.MakeTasks
{
    // ---------------------------------------------------------------------------
    //
    // Summary:
    //      Task that checks make nodes of document entities for document errors,
    //      logs the errors found and reports nodes of documents with errors as
    //      erroneous.
    //
    internal class InvalidDocumentTask : IMakeTask
    {
        #region Variables
        private readonly IServices m_Services;
        #endregion


        #region Properties
        /// <summary>
        /// Only Document nodes are accepted; Run throws for any other kind.
        /// </summary>
        public HashSet<string> Responsible4Kind { get; } = new HashSet<string>() { TiaMakeItemKinds.Document };
        #endregion


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Initializes an instance of InvalidDocumentTask.
        //
        public InvalidDocumentTask(IServices services)
        {
            this.m_Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        public string Id => typeof(InvalidDocumentTask).FullName;

        public int Order => 100;

        public MakeNodeOrdering RequiredMakeNodeOrder => MakeNodeOrdering.AnyOrder;

        public MakeTaskResult Run(IEnumerable<IMakeTreeNode> makeNodes, ISwTarget swTarget, ILoggerProvider makeLoggerProvider)
        {
            // A null logger provider or a missing logger throws before any node is processed.
            var documentErrorLogger = makeLoggerProvider?.GetLogger<IDocumentErrorLogger>() ?? throw new InvalidOperationException("Could not get make logger!");

            var errorServiceFactory = this.m_Services.GetErrorServiceFactory();
            var splDocumentService = this.m_Services.GetSplDocumentService(swTarget);
            // The document list is read once into a list, so every node is matched against the
            // same snapshot.
            var documents = splDocumentService.GetDocuments().ToList();
            var erroneousNodes = new List<IMakeTreeNode>();

            foreach (var makeNode in makeNodes)
            {
                if (makeNode.Id.Kind != TiaMakeItemKinds.Document)
                {
                    throw new InvalidOperationException("Current make task is not responsible for '" + makeNode.Id.Kind + "'!");
                }

                string idPath = makeNode.RuntimeEntity.Id.Id;
                // A linear search that takes the first match. The id format must stay identical to
                // the one built in DocumentMakeEntity, or no node will find its document.
                var document = documents.FirstOrDefault(b => (String.Join("\\", b.Path) + "\\" + b.Name) == idPath);
                if (document == null)
                {
                    // A single unmatched node aborts the whole run, and no result is returned for
                    // the nodes already checked.
                    throw new InvalidOperationException("Could not find Document: " + idPath);
                }
                var errorService = errorServiceFactory.CreateErrorService(document);
                // The return value is ignored; a null out value is handled by the null checks that
                // follow.
                errorService.TryGetDocumentErrorInfos(out var documentErrorInfos);
                var documentsWithErrors = documentErrorInfos?.ToList();
                // Nodes with only non-Error infos are logged but not marked as erroneous.
                if (documentsWithErrors != null && documentsWithErrors.Any())
                {
                    if (documentsWithErrors.Any(b => b.Severity == Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.DocumentErrorSeverity.Error))
                    {
                        erroneousNodes.Add(makeNode);
                    }
                    // Logging happens for every non-empty info list, whatever its severities.
                    documentErrorLogger.Log(document, documentsWithErrors);
                }
            }

            return new MakeTaskResult()
            {
                ErroneousNodes = erroneousNodes
            };
        }

        public bool IsScopeDependent => true;

        /// <summary>
        /// Supplies the error service factory and a document service per target, so the task itself
        /// needs no working context.
        /// </summary>
        public interface IServices
        {
            IErrorServiceFactory GetErrorServiceFactory();

            ISplDocumentService GetSplDocumentService(ISwTarget swTarget);
        }
    }

    // ---------------------------------------------------------------------------
    //
    // Summary:
    //      Build DLC class for InvalidDocumentTask.
    //
    internal class InvalidDocumentTaskDlc : ProxyDlcBase<IMakeTask>, IMakeTask
    {
        protected override IMakeTask CreateImplementation()
        {
            return new InvalidDocumentTask(new Services(this.WorkingContext));
        }


        #region IMakeTask Members
        public string Id => this.Implementation.Id;

        public int Order => this.Implementation.Order;

        public MakeNodeOrdering RequiredMakeNodeOrder => this.Implementation.RequiredMakeNodeOrder;

        public HashSet<string> Responsible4Kind => this.Implementation.Responsible4Kind;

        public MakeTaskResult Run(IEnumerable<IMakeTreeNode> makeNodes, ISwTarget swTarget, ILoggerProvider makeLoggerProvider)
        {
            return this.Implementation.Run(makeNodes, swTarget, makeLoggerProvider);
        }

        public bool IsScopeDependent => this.Implementation.IsScopeDependent;
        #endregion


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Implements InvalidDocumentTask.IServices.
        //
        private class Services : InvalidDocumentTask.IServices
        {
            #region Variables
            private readonly IWorkingContext m_WorkingContext;
            #endregion


            // ---------------------------------------------------------------------------
            //
            // Summary:
            //      Initializes an instance of Services.
            //
            public Services(Automation.Basics.IWorkingContext workingContext)
            {
                this.m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            }


            public IErrorServiceFactory GetErrorServiceFactory()
            {
                return this.m_WorkingContext.DlcResolver.Get<IErrorServiceFactory>();
            }

            /// <summary>
            /// Builds a document service over all PLC block units of the target, using the same
            /// scope that DocumentMakeSourceEntityProvider uses when it reads document content.
            /// </summary>
            public ISplDocumentService GetSplDocumentService(ISwTarget swTarget)
            {
                var entityId = ((ISplSwTarget)swTarget).EntityId;
                // The DLC is loaded by name and cast; the cast throws if the loaded object does
                // not implement IDomainToCoreObjectSupport.
                var coreObjectSupport = (Automation.DomainObject.ObjectFrameLegacy.IDomainToCoreObjectSupport)this.m_WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.SwTarget.SplSwTargetProvider");
                var coreObject = coreObjectSupport.TryGetCoreObject(typeof(ISplSwTarget), entityId);
                var splDocumentServiceTiaFactory = this.m_WorkingContext.DlcResolver.Get<Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.ISplDocumentServiceTiaFactory>();

                return splDocumentServiceTiaFactory.Create(SplDocumentScope.AllUnitsInTarget(coreObject, Welrator.Lang.Documents.DOLInternal.DocumentService.SplDocumentType.PlcBlock));
            }
        }
    }
}
