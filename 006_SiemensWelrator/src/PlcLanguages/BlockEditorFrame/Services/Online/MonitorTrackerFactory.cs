/*
 * Hands out one monitor tracker per controller target, keyed by the target's Id through the base
 * factory's GetOrCreate. The nested Dlc proxy rejects a null block and forwards to the
 * implementation it creates through CreateImplementation. The private constructor means instances
 * come only from that proxy.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    internal class MonitorTrackerFactory : ObjectSpecificServiceFactory<IMonitorTracker, object>, IMonitorTrackerFactory
    {
        private MonitorTrackerFactory()
        {
        }

        public IMonitorTracker Create(IBlock block)
        {
            // The block must implement ITargetInfoProvider, or the cast throws; a block without a
            // controller target is rejected because there is no key to share a tracker by.
            ICoreObject controllerTarget = ((ITargetInfoProvider)block).ControllerTarget;
            if (controllerTarget == null)
            {
                throw new ArgumentException("Block has no controller target", nameof(block));
            }

            return GetOrCreate(controllerTarget.Id, null);
        }

        protected override IMonitorTracker CreateInstance(object parameter)
        {
            return new MonitorTracker();
        }

        /// <summary>
        /// A tracker holds only an in-memory list, so there is nothing to release.
        /// </summary>
        protected override void ReleaseInstance(IMonitorTracker service)
        {
        }

        private class Dlc : ProxyDlcBase<IMonitorTrackerFactory>, IMonitorTrackerFactory
        {
            protected override IMonitorTrackerFactory CreateImplementation()
            {
                return new MonitorTrackerFactory();
            }

            public IMonitorTracker Create(IBlock block)
            {
                if (block == null)
                {
                    throw new ArgumentNullException(nameof(block));
                }

                return Implementation.Create(block);
            }
        }
    }
}
