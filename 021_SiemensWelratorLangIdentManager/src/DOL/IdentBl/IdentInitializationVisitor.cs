/*
 * Wires runtime dependencies into identifier objects. As a visitor, it casts each visited simple
 * access, structured tag access or global constant to its concrete class and hands it the
 * subsystems that class needs. The tag, safety and constants subsystems are built lazily from the
 * two contexts given at construction. Each is created at most once per visitor instance, so every
 * identifier visited by the same instance receives the same subsystem objects. Any other ident
 * kind falls through to the empty handlers of the base class.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Safety;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Safety.SafetySubsystem;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;

    internal sealed class IdentInitializationVisitor : IdentVisitorBase
    {
        /// <summary>
        /// Both contexts are fixed at construction and feed every lazily created subsystem.
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;
        private readonly IIdentManagerContextInternal m_IdentManagerContext;
        private IIMTagServiceSubsystem m_TagSubsystem;
        private ISafetySubsystem m_SafetySubsystem;
        private IIMConstantsSubsystem m_ConstantsSubsystem;

        private IIMTagServiceSubsystem TagSubSystem
        {
            get
            {
                if (m_TagSubsystem == null)
                {
                    // The ident manager context must also implement ITagContextProvider, or this
                    // cast throws InvalidCastException on first use of the tag subsystem.
                    m_TagSubsystem = TagServiceEncapsulatingModule.Create(m_WorkingContext, m_IdentManagerContext.Target, (ITagContextProvider)m_IdentManagerContext, null);
                }

                return m_TagSubsystem;
            }
        }

        private ISafetySubsystem SafetySubSystem
        {
            get
            {
                if (m_SafetySubsystem == null)
                {
                    // A factory delegate is passed instead of a built container; the lambda reads
                    // the readonly working context, so it sees the constructor's value whenever it
                    // runs.
                    m_SafetySubsystem = SafetySubsystem.Create
                        (() => new SafetyContainer(m_WorkingContext));
                }

                return m_SafetySubsystem;
            }
        }

        private IIMConstantsSubsystem ConstantSubSystem
        {
            get
            {
                if (m_ConstantsSubsystem == null)
                {
                    m_ConstantsSubsystem = ConstantsSubsystem.Create
                        (() => new ConstantsContainer(m_WorkingContext, m_IdentManagerContext));
                }

                return m_ConstantsSubsystem;
            }
        }

        internal IdentInitializationVisitor(IWorkingContext workingContext, IIdentManagerContextInternal context)
        {
            m_WorkingContext = workingContext;
            m_IdentManagerContext = context;
        }

        public override void Visit_SimpleAccess(ISimpleAccess ident)
        {
            SimpleAccess access = (SimpleAccess)ident;
            access.SetDependencies_SimpleAccess(TagSubSystem, SafetySubSystem);
        }

        public override void Visit_GlobalConstant(IGlobalConstant ident)
        {
            GlobalConstant constant = (GlobalConstant)ident;
            constant.SetDependencies_GlobalConstant(ConstantSubSystem, SafetySubSystem);
        }

        public override void Visit_StructuredTagAccess(IStructuredTagAccess ident)
        {
            // The structured tag access is cast to SimpleAccess and wired exactly like a simple
            // access, so its concrete object must derive from SimpleAccess or the cast throws
            // InvalidCastException.
            SimpleAccess access = (SimpleAccess)ident;
            access.SetDependencies_SimpleAccess(TagSubSystem, SafetySubSystem);
        }
    }
}
