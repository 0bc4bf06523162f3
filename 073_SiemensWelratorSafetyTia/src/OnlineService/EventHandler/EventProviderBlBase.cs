/*
 * Base for event providers that decide whether they handle an online state change for a target.
 * IsResponsible first filters on the online state. It then requires that the failsafe object
 * factory can build an IUnspecificOnlineCpu for the target. Only after both checks does it ask the
 * derived class's own test.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal abstract class EventProviderBlBase : IChangedEventBL
    {
        protected readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        protected EventProviderBlBase(IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        public abstract void HandlePeOnlineStateChanged(OnlineState onlineState, ICoreObject onlineTarget);
        /// <summary>
        /// Called only after both shared checks in IsResponsible pass, so derived classes can
        /// assume a relevant state and a CPU-capable target.
        /// </summary>
        protected abstract bool OnSpecificResponsiblity(ICoreObject onlineTarget);

        public bool IsResponsible(OnlineState onlineState, ICoreObject onlineTarget)
        {
            // The state check comes first because it is cheap, and it avoids a factory call for
            // irrelevant states.
            if (!IsRelevantOnlineState(onlineState))
                return false;

            IUnspecificOnlineCpu onlineCpu;
            // Only the success of the attempt matters here; the created CPU object itself is
            // discarded.
            if (!m_FailsafeObjectFactory.TryCreate<IUnspecificOnlineCpu>(onlineTarget, out onlineCpu))
                return false;

            return OnSpecificResponsiblity(onlineTarget);
        }

        private bool IsRelevantOnlineState(OnlineState onlineState)
        {
            // IsOnline and AnyOnline count as relevant, and every other state makes the provider
            // not responsible.
            return (onlineState == OnlineState.IsOnline || onlineState == OnlineState.AnyOnline);
        }
    }
}
