/*
 * Keeps one failsafe debug service per CPU object, created on the first request through the
 * factory registered for that CPU. A service is dropped from the map and disposed when it raises
 * its can-be-disposed event. A null result is also stored, so a CPU outside the failsafe domain is
 * not classified again on later calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Safety.Tia.DebugService
{
    class FailsafeDebugFacade : AbstractDlc, IFailsafeDebugFacade
    {
        /// <summary>
        /// Keys are CPU objects as passed in. The map can hold null values for CPUs that have no
        /// service.
        /// </summary>
        private readonly Dictionary<ICoreObject, IDebugFailsafeService> m_TargetDebugServiceMap = new Dictionary<ICoreObject, IDebugFailsafeService>();

        private FailsafeDebugFacade()
        {
        }

        IDebugFailsafeService IFailsafeDebugFacade.TryGetOrCreate(ICoreObject givenCpu)
        {
            IDebugFailsafeService debugFailsafeService;
            if (!m_TargetDebugServiceMap.TryGetValue(givenCpu, out debugFailsafeService))
            {
                // The factory is resolved in the context of the given CPU.
                debugFailsafeService = Resolve<IFailsafeDebugBlFactory>(givenCpu).CreateFailsafeDebugServiceFor(givenCpu);
                // The cast assumes every non-null service also implements
                // IFailsafeDebugServiceEvents. If it does not, an InvalidCastException is thrown
                // before the entry is stored.
                if (debugFailsafeService != null)
                {
                    ((IFailsafeDebugServiceEvents)debugFailsafeService).FailsafeDebugserviceCanBeDisposed += OnFailsafeDebugserviceCanBeDisposed;
                }
                m_TargetDebugServiceMap.Add(givenCpu, debugFailsafeService);
            }
            return debugFailsafeService;
        }

        private void OnFailsafeDebugserviceCanBeDisposed(object sender, EventArgs e)
        {
            var debugService = (IDebugFailsafeService)sender;
            // ToList copies the entries before the search. First throws if the sender is not in
            // the map, for example when it raises the event a second time.
            var cachedDebugService = m_TargetDebugServiceMap.ToList().First(t => t.Value == debugService);
            cachedDebugService.Value.Dispose();
            m_TargetDebugServiceMap.Remove(cachedDebugService.Key);
        }

        protected override void OnPostAttach()
        {
            // Makes FailsafeDebugBlFactory available to the Resolve call in TryGetOrCreate.
            Register<IFailsafeDebugBlFactory, FailsafeDebugBlFactory>();
        }
    }
}
