/*
 * Wires MakeLevelPropagationTask into the DLC system. The proxy forwards every IMakeTask member to
 * Implementation, and CreateImplementation builds the task with a Services object over the working
 * context. Services supplies the block lookup the task needs. It turns the software target into
 * its core target object and asks the block service for a block of the given class and name.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeConfiguration;
using Siemens.Welrator.Lang.Build.DOLInternal.Logging;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.MakeModel.MakeTasks
{
    internal class MakeLevelPropagationTaskDlc : ProxyDlcBase<IMakeTask>, IMakeTask
    {
        protected override IMakeTask CreateImplementation()
        {
            return new MakeLevelPropagationTask(new Services(WorkingContext));
        }

        public string Id { get { return Implementation.Id; } }

        public int Order { get { return Implementation.Order; } }

        public MakeNodeOrdering RequiredMakeNodeOrder { get { return Implementation.RequiredMakeNodeOrder; } }

        public HashSet<string> Responsible4Kind { get { return Implementation.Responsible4Kind; } }

        public MakeTaskResult Run(IEnumerable<IMakeTreeNode> makeNodes, ISwTarget swTarget, ILoggerProvider makeLoggerProvider)
        {
            return Implementation.Run(makeNodes, swTarget, makeLoggerProvider);
        }
        
        public bool IsScopeDependent { get { return Implementation.IsScopeDependent; } }

        /// <summary>
        /// Resolves the block service once at construction, but resolves the core object support on
        /// every lookup.
        /// </summary>
        private class Services : MakeLevelPropagationTask.IServices
        {
            private readonly IWorkingContext m_WorkingContext; //should only be used to resolve other DLCs - not to store stuff of interest
            private readonly IBlockService m_BlockService;

            public Services(IWorkingContext workingContext)
            {
                m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
                m_BlockService = m_WorkingContext.DlcResolver.Get<IBlockService>();
            }
            public ICoreObject FindBlockByName(ISwTarget swTarget, BlockClass blockClass, string name)
            {
                var swTargetCore = m_WorkingContext.DlcResolver.Get<ISwTargetCoreObjectSupport>();
                // Requires swTarget to implement both ISplSwTarget and IDomainObject, otherwise
                // the casts throw InvalidCastException. The entity id data is what identifies the
                // core target.
                var swTargetCoreObject = swTargetCore.TryGetCoreTarget(((IDomainObject)(ISplSwTarget)swTarget).EntityId.GetData());
                // Also requires the block service to implement IBlockLookupLegacy. The core target
                // is passed on exactly as TryGetCoreTarget returned it.
                return ((IBlockLookupLegacy)m_BlockService).FindBlockByName(swTargetCoreObject, blockClass, name);
            }
        }
    }
}
