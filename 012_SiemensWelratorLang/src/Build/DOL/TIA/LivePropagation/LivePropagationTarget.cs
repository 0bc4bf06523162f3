/*
 * Ties one software target to named value type change notifications, so that a change to those
 * types triggers make level propagation for that target. The constructor registers the cookie and
 * subscribes NvtChanged to the change event of the returned service. UnregisterForNvtChanges must
 * be called to undo both, since until then the event keeps a reference to this object. Each
 * qualifying change runs PropagateMakeLevel on the target's SwTarget through the make system.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.LivePropagation;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;


namespace Siemens.Welrator.Lang.Build.DOL.TIA.LivePropagation
{
    internal class LivePropagationTarget
    {
        internal interface ITarget
        {
            ISwTarget SwTarget { get; }
            bool IsDeleted { get; }
        }

        private readonly INamedValueTypesServiceCookie m_NvtServiceCookie;
        private readonly IMakeSystem m_MakeSystem;
        private readonly INamedValueTypesService m_NvtService;

        public ITarget Target { get; }

        public LivePropagationTarget(ITarget target, INamedValueTypesServiceCookie nvtServiceCookie, IMakeSystem makeSystem)
        {
            Target = target ?? throw new ArgumentNullException(nameof(target));
            m_NvtServiceCookie = nvtServiceCookie ?? throw new ArgumentNullException(nameof(nvtServiceCookie));
            m_MakeSystem = makeSystem ?? throw new ArgumentNullException(nameof(makeSystem));

            // The null checks above run before this registration, so a bad argument never leaves a
            // registered cookie behind.
            m_NvtService = m_NvtServiceCookie.Register();
            m_NvtService.NamedValueTypesEventing.ChangeEvent += NvtChanged;
        }

        internal void UnregisterForNvtChanges()
        {
            // Unsubscribes before unregistering the cookie, the reverse of the constructor's
            // order.
            m_NvtService.NamedValueTypesEventing.ChangeEvent -= NvtChanged;
            m_NvtServiceCookie.Unregister();
        }

        private void NvtChanged(object sender, ChangedNamedValueTypesEventArgs e)
        {
            if (e.Reason != ChangeReason.Changed || !e.ChangeInfosForNamedValueTypes.Any() || Target.IsDeleted)
            {
                return;
            }

            m_MakeSystem.PropagateMakeLevel(Target.SwTarget, new DummyFeedbackLogger(), GetCompileScope());
        }

        private static MakeScope.CompileScopeImpl GetCompileScope()
        {
            return new MakeScope.CompileScopeImpl(default(Make.CompileScope));
        }
    }
}
