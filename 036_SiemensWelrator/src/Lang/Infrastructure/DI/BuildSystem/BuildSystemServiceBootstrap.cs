namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainObject.ObjectFrameLegacy;
    using Siemens.Welrator.Lang.Build.DACPrivate.Data;
    using Siemens.Welrator.Lang.Build.DOLInternal;
    using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
    using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeConfiguration;
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider;
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider.DocumentBased;
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
    using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
    using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
    using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
    using Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL;

    /// <summary>
    /// Puts together the make system of the build system over what the working context holds: the make source
    /// entities of the software target's documents (from the document-based entity providers), the make tasks, and
    /// the persistent make model, which keeps each entity's content fingerprint from the last make so that a build
    /// takes only the entities changed since.
    /// </summary>
    public class BuildSystemServiceBootstrap
    {
        private readonly IWorkingContext m_WorkingContext;

        public BuildSystemServiceBootstrap(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
        }

        public IMakeSystem CreateMakeSystem()
        {
            return new MakeSystem(GetMakeRunnerFactoryForCompile());
        }

        public IMakeRunnerFactory GetMakeRunnerFactoryForCompile()
        {
            return new MakeRunnerFactory(m_WorkingContext);
        }

        private sealed class MakeSystem : IMakeSystem
        {
            private readonly IMakeRunnerFactory m_RunnerFactory;

            public MakeSystem(IMakeRunnerFactory runnerFactory)
            {
                m_RunnerFactory = runnerFactory;
            }

            public bool Build(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope)
            {
                return m_RunnerFactory.Create(target, makeLoggerProvider, selectionCompileScope).Make(false);
            }

            public bool Rebuild(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope)
            {
                return m_RunnerFactory.Create(target, makeLoggerProvider, selectionCompileScope).Make(true);
            }

            public bool UpdateMakeModel(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope)
            {
                return m_RunnerFactory.Create(target, makeLoggerProvider, selectionCompileScope).UpdateMakeModel();
            }

            public bool PropagateMakeLevel(ISwTarget target, ILoggerProvider makeLoggerProvider, ICompileScope selectionCompileScope)
            {
                return m_RunnerFactory.Create(target, makeLoggerProvider, selectionCompileScope).PropagateMakeLevel();
            }
        }

        private sealed class MakeRunnerFactory : IMakeRunnerFactory
        {
            private readonly IWorkingContext m_WorkingContext;

            public MakeRunnerFactory(IWorkingContext workingContext)
            {
                m_WorkingContext = workingContext;
            }

            public IMakeRunner Create(ISwTarget target, ILoggerProvider loggerProvider, ICompileScope compileScope)
            {
                return new MakeRunner(m_WorkingContext,
                                      target ?? throw new ArgumentNullException(nameof(target)),
                                      loggerProvider,
                                      compileScope ?? throw new ArgumentNullException(nameof(compileScope)));
            }
        }

        /// <summary>A make source entity as a node of the make: the node carries the entity's id.</summary>
        private sealed class MakeTreeNode : IMakeTreeNode
        {
            public MakeTreeNode(IMakeSourceEntity entity)
            {
                RuntimeEntity = entity;
            }

            public MakeEntityId Id => RuntimeEntity.Id;

            public IMakeSourceEntity RuntimeEntity { get; }
        }

        private sealed class MakeRunner : IMakeRunner
        {
            private readonly IWorkingContext m_WorkingContext;
            private readonly ISwTarget m_Target;
            private readonly ILoggerProvider m_LoggerProvider;
            private readonly ICompileScope m_CompileScope;

            public MakeRunner(IWorkingContext workingContext, ISwTarget target, ILoggerProvider loggerProvider, ICompileScope compileScope)
            {
                m_WorkingContext = workingContext;
                m_Target = target;
                m_LoggerProvider = loggerProvider;
                m_CompileScope = compileScope;
            }

            public bool Make(bool rebuild)
            {
                IPersistentMakeModel persistentModel = GetPersistentModel();
                MakeModel model = persistentModel.Read() ?? new MakeModel();
                List<IMakeTreeNode> nodes = CollectNodes();
                List<IMakeTreeNode> changedNodes = rebuild ? nodes : nodes.Where(node => !IsUnchanged(model, node)).ToList();

                HashSet<IMakeTreeNode> erroneousNodes = RunTasks(changedNodes, task => true);

                // A node is taken into the model once it has been made without error; a node outside the compile
                // scope or in error keeps its old fingerprint, so the next make takes it again.
                foreach (IMakeTreeNode node in changedNodes.Where(node => node.RuntimeEntity.IsInCompileScope && !erroneousNodes.Contains(node)))
                {
                    model.ContentFingerprints[GetKey(node.Id)] = node.RuntimeEntity.ContentFingerprint.Value;
                }
                persistentModel.Write(model);

                return erroneousNodes.Count == 0;
            }

            public bool PropagateMakeLevel()
            {
                MakeModel model = GetPersistentModel().Read() ?? new MakeModel();
                List<IMakeTreeNode> changedNodes = CollectNodes().Where(node => !IsUnchanged(model, node)).ToList();

                return RunTasks(changedNodes, task => !task.IsScopeDependent).Count == 0;
            }

            public bool UpdateMakeModel()
            {
                IPersistentMakeModel persistentModel = GetPersistentModel();
                var model = new MakeModel();
                foreach (IMakeTreeNode node in CollectNodes())
                {
                    model.ContentFingerprints[GetKey(node.Id)] = node.RuntimeEntity.ContentFingerprint.Value;
                }
                persistentModel.Write(model);

                return true;
            }

            /// <summary>
            /// Runs the make tasks in their order, each over the nodes of the kinds it is responsible for (a task that
            /// depends on the compile scope only over the nodes in scope), and gathers the nodes they report erroneous.
            /// </summary>
            private HashSet<IMakeTreeNode> RunTasks(IList<IMakeTreeNode> nodes, Func<IMakeTask, bool> taskFilter)
            {
                var erroneousNodes = new HashSet<IMakeTreeNode>();
                foreach (IMakeTask task in m_WorkingContext.DlcResolver.GetAll<IMakeTask>().Where(taskFilter).OrderBy(task => task.Order))
                {
                    List<IMakeTreeNode> taskNodes = nodes.Where(node => task.Responsible4Kind.Contains(node.Id.Kind)
                                                                        && (!task.IsScopeDependent || node.RuntimeEntity.IsInCompileScope)).ToList();
                    if (taskNodes.Count == 0)
                    {
                        continue;
                    }

                    MakeTaskResult result = task.Run(taskNodes, m_Target, m_LoggerProvider);
                    if (result.ErroneousNodes != null)
                    {
                        erroneousNodes.UnionWith(result.ErroneousNodes);
                    }
                }
                return erroneousNodes;
            }

            /// <summary>The make source entities of all documents of the target, one node each.</summary>
            private List<IMakeTreeNode> CollectNodes()
            {
                List<IDocumentBasedMakeSourceEntityProvider> providers = m_WorkingContext.DlcResolver.GetAll<IDocumentBasedMakeSourceEntityProvider>().ToList();
                var nodes = new List<IMakeTreeNode>();
                foreach (SplDocument document in GetSplDocumentService().GetDocuments())
                {
                    foreach (IDocumentBasedMakeSourceEntityProvider provider in providers)
                    {
                        nodes.AddRange(provider.GetMakeEntities(m_Target, document, m_CompileScope).Select(entity => (IMakeTreeNode)new MakeTreeNode(entity)));
                    }
                }
                return nodes;
            }

            private ISplDocumentService GetSplDocumentService()
            {
                // The target must be an ISplSwTarget, as for the make tasks' own document lookup.
                var entityId = ((ISplSwTarget)m_Target).EntityId;
                var coreObjectSupport = (IDomainToCoreObjectSupport)m_WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.SwTarget.SplSwTargetProvider");
                var coreObject = coreObjectSupport.TryGetCoreObject(typeof(ISplSwTarget), entityId);
                var splDocumentServiceTiaFactory = m_WorkingContext.DlcResolver.Get<ISplDocumentServiceTiaFactory>();

                return splDocumentServiceTiaFactory.Create(SplDocumentScope.AllUnitsInTarget(coreObject, SplDocumentType.PlcBlock));
            }

            private IPersistentMakeModel GetPersistentModel()
            {
                var targetId = new SplSwTargetId(((ISplSwTarget)m_Target).EntityId);
                return m_WorkingContext.DlcResolver.Get<IPersistentMakeModelStore>().GetModel(targetId);
            }

            private static bool IsUnchanged(MakeModel model, IMakeTreeNode node)
            {
                string fingerprint;
                return model.ContentFingerprints.TryGetValue(GetKey(node.Id), out fingerprint)
                       && fingerprint == node.RuntimeEntity.ContentFingerprint.Value;
            }

            private static string GetKey(MakeEntityId id)
            {
                return id.Kind + ":" + id.Id;
            }
        }
    }
}
