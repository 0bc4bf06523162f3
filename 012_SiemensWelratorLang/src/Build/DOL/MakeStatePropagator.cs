/*
 * Raises the make level of elements that depend on a changed element, recursing through the
 * dependency graph. The target-wide entry point gets the target's inconsistent elements from the
 * data DI container and sends each one to the per-dependency entry point. That entry point checks
 * whether the element qualifies and then walks the callers listed in DependencyFrom. Make states
 * come from a domain object provider resolved once in the constructor. The nested services class
 * lazily resolves what the data container needs from the same working context.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.Build.DAC;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.Build.DACPrivate;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.Make.DAC;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using System.Linq.Expressions;

namespace Siemens.Welrator.Lang.Build.DOL
{
    internal class MakeStatePropagator : IDisposable, IMakeStatePropagator
    {
        private readonly IMakeStatePropagator_Data_DiContainer m_MakeStatePropagatorDataDiContainer;

        /// <summary>
        /// Source of ISplMakeState objects, resolved by name; TryGet lookups may yield null for
        /// entities without a make state, and every caller here skips those.
        /// </summary>
        private readonly IDomainObjectProvider m_SplMakeStateProvider;

        internal MakeStatePropagator(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            var dataDiContainerServices = new MakeStatePropagator_Data_DiContainerServices(workingContext);
            this.m_MakeStatePropagatorDataDiContainer = MakeStatePropagator_Data_DiContainer.Create(dataDiContainerServices);

            this.m_SplMakeStateProvider = workingContext.DlcResolver.Get<IDomainObjectProvider>("Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc");
        }

        /// <summary>
        /// Returns without walking unless IsValidForPropagation accepts the element, so elements
        /// without a relevant change start no propagation.
        /// </summary>
        void IMakeStatePropagator.PropagateMakeLevel(ISplMakeDependency splMakeDependency)
        {
            if (!this.IsValidForPropagation(splMakeDependency))
            {
                return;
            }

            this.PropagateMakeLevelToDependencies(splMakeDependency);
        }
        /// <summary>
        /// Each element goes through the interface method rather than straight to the walk, so the
        /// eligibility check runs once per element.
        /// </summary>
        void IMakeStatePropagator.PropagateMakeLevel(ISplSwTarget splSwTarget)
        {
            var splMakeDependencies = m_MakeStatePropagatorDataDiContainer.GetAllInconsistentElementsOfTarget(splSwTarget);

            foreach (var splMakeDependency in splMakeDependencies)
            {                
                ((IMakeStatePropagator)this).PropagateMakeLevel(splMakeDependency);
            }
        }

        /// <summary>
        /// Visits the direct callers only; a deeper level is reached when a helper has just changed
        /// a caller's make level and then calls back here with that caller as the new callee.
        /// </summary>
        internal void PropagateMakeLevelToDependencies(ISplMakeDependency splMakeDependency) // eg to all depending elements of an inconsistent program block
        {
            var domainEntityId = splMakeDependency.EntityId;
            // A callee without a make state has no level to pass on.
            var calleeMakeState = GetSplMakeState(domainEntityId);
            if (calleeMakeState == null)
            {
                return;
            }

            // Read once per walk and handed to the call-edge helper for every caller in the loop.
            var isParallelCompileEnabled = FeatureBuildParallelCompile.IsMainFeatureEnabled();

            var calleeMakeLevel = calleeMakeState.MakeLevel;
            foreach (var dependantCaller in splMakeDependency.DependencyFrom)
            {
                var dependantSplMakeState = GetSplMakeState(dependantCaller.EntityId);
                if (dependantSplMakeState == null)
                {
                    continue;
                }

                var callerDependencyType = dependantCaller.DependencyType;
                // One edge can carry several flags, so both branches may run for the same caller,
                // structural first; for example, an edge marked Structural | Call goes through
                // both helpers.
                if ((callerDependencyType & (SplMakeDependencyType.Root | SplMakeDependencyType.Structural | SplMakeDependencyType.Reference)) != 0)
                {
                    PropagateStructuralDependencies(calleeMakeLevel, dependantSplMakeState, dependantCaller);
                }
                if ((callerDependencyType & SplMakeDependencyType.Call) != 0)
                {
                    PropagateCallDependencies(isParallelCompileEnabled, calleeMakeLevel, dependantCaller, dependantSplMakeState);
                }
            }
        }

        private void PropagateStructuralDependencies(SplMakeLevel calleeMakeLevel, ISplMakeState callerSplMakeState, ISplMakeDependency dependentCaller)
        {
            // Interface and Externals are both treated as a change that callers must see.
            var isCalleeMakeLevelInterfaceOrHigher = calleeMakeLevel.HasFlag(SplMakeLevel.Interface) || calleeMakeLevel.HasFlag(SplMakeLevel.Externals);
            var isCallerMakeLevelInterfaceOrHigher = callerSplMakeState.MakeLevel.HasFlag(SplMakeLevel.Interface) || callerSplMakeState.MakeLevel.HasFlag(SplMakeLevel.Externals);
            // Continues only when the callee has Interface or Externals and the caller has
            // neither; for example, callee Interface and caller Body continues, while caller
            // Externals returns.
            if (!isCalleeMakeLevelInterfaceOrHigher | isCallerMakeLevelInterfaceOrHigher) // Skip if either the callee does not change its interface or the caller is already at interface level
            {
                return;
            }

            // The assignment replaces the caller's whole flag value, then the caller is walked as
            // a callee so its own dependants are updated too.
            callerSplMakeState.MakeLevel = SplMakeLevel.Interface;
            PropagateMakeLevelToDependencies(dependentCaller);
        }

        private void PropagateCallDependencies(bool isParallelCompileEnabled, SplMakeLevel calleeMakeLevel, ISplMakeDependency dependentCaller, ISplMakeState callerSplMakeState)
        {
            // With the parallel-compile feature off, call edges change nothing.
            if (!isParallelCompileEnabled || !dependentCaller.DependencyType.HasFlag(SplMakeDependencyType.Call))
            {
                return;
            }

            // Any call dependant reached here is marked for a body rebuild, whatever the callee's
            // level is.
            if (!callerSplMakeState.MakeLevel.HasFlag(SplMakeLevel.Body))
            {
                callerSplMakeState.MakeLevel = SplMakeLevel.Body;
            }

            // Only SymbolInfoChanged is carried further along call edges; recursion stops at a
            // caller that already has it.
            if (calleeMakeLevel.HasFlag(SplMakeLevel.SymbolInfoChanged))
            {
                if (!callerSplMakeState.MakeLevel.HasFlag(SplMakeLevel.SymbolInfoChanged))
                {
                    callerSplMakeState.MakeLevel = SplMakeLevel.SymbolInfoChanged;
                    PropagateMakeLevelToDependencies(dependentCaller);
                }
            }
        }

        private ISplMakeState GetSplMakeState(DomainEntityId domainEntityId)
        {
            return (ISplMakeState)m_SplMakeStateProvider.TryGet(typeof(ISplMakeState), domainEntityId);
        }

        /// <summary>
        /// Decides whether an element starts a propagation. With the feature on, NumberChanged,
        /// NameChanged or SymbolInfoChanged also qualify; otherwise only Interface or Externals do.
        /// For example, NameChanged alone qualifies only while the feature is enabled.
        /// </summary>
        private bool IsValidForPropagation(ISplMakeDependency splMakeDependency)
        {
            var domainEntityId = splMakeDependency.EntityId;
            var splMakeState = GetSplMakeState(domainEntityId);

            if (splMakeState == null)
            {
                return false;
            }

            var makeLevel = splMakeState.MakeLevel;
            var isParallelCompileEnabled = FeatureBuildParallelCompile.IsMainFeatureEnabled();
            if (isParallelCompileEnabled)
            {
                if (   makeLevel.HasFlag(SplMakeLevel.NumberChanged)
                    || makeLevel.HasFlag(SplMakeLevel.NameChanged)
                    || makeLevel.HasFlag(SplMakeLevel.SymbolInfoChanged))
                {
                    return true;
                }
            }

            return makeLevel.HasFlag(SplMakeLevel.Interface) || makeLevel.HasFlag(SplMakeLevel.Externals);
        }

        #region IDisposable implementation

        /// <summary>
        /// Follows the dispose pattern; Dispose(bool) has an empty body, so nothing is released.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {

        }

        #endregion

        /// <summary>
        /// Supplies the data container's dependencies; each property resolves its value from the
        /// working context on first access and caches it in its backing field.
        /// </summary>
        private class MakeStatePropagator_Data_DiContainerServices : MakeStatePropagator_Data_DiContainer.IServices, CoreObjectMapper.IServices
        {
            private ICoreObjectMapper m_CoreObjectMapper;

            public ICoreObjectMapper CoreObjectMapper
            {
                get
                {
                    // The mapper gets this same services object as its own IServices, which is why
                    // this class also implements CoreObjectMapper.IServices.
                    return this.m_CoreObjectMapper ?? (this.m_CoreObjectMapper = new CoreObjectMapper(this));
                }
            }

            public IWorkingContext WorkingContext { get; }


            private IDomainEntityIdFactory m_DomainEntityIdFactory;

            public IDomainEntityIdFactory DomainEntityIdFactory
            {
                get
                {
                    return this.m_DomainEntityIdFactory ?? (this.m_DomainEntityIdFactory = this.WorkingContext.DlcResolver.Get<IDomainEntityIdFactory>());
                }
            }


            private IDomainObjectProvider m_SplMakeDependencyProvider;

            public IDomainObjectProvider SplMakeDependencyProvider
            {
                get
                {
                    // Resolved by name, like the make state provider in the outer class.
                    return this.m_SplMakeDependencyProvider ?? (this.m_SplMakeDependencyProvider = this.WorkingContext.DlcResolver.Get<IDomainObjectProvider>("Siemens.Welrator.Lang.Build.DOL.SplMakeDependencyProviderDlc"));
                }
            }
            private ICoreContext m_CoreContext;
            public ICoreContext CoreContext
            {
                get
                {
                    // Takes the project context of the core persistence on first access and keeps
                    // that instance afterwards.
                    return this.m_CoreContext ?? (this.m_CoreContext = this.WorkingContext.DlcResolver.Get<ICorePersistence>().ProjectContext);
                }
            }

            public MakeStatePropagator_Data_DiContainerServices(IWorkingContext workingContext)
            {
                // Data_DiContainer is allowed to reference the constructor argument of this class (we do not use workingContext twice to create different instances).
                this.WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
            }
        }
    }
}
