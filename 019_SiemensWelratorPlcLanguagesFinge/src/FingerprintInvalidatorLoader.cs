/*
 * Hosts the fingerprint invalidators for a working context while this DLC is loaded. On auto-load
 * initialization it returns early during library generation or when no writable core context
 * exists. Otherwise it finds each DLC registered for the invalidator factory interface, lets each
 * factory create an invalidator on the core context, starts it and keeps it. On detach each hosted
 * invalidator is shut down before the base detach runs, and the list is cleared even if a shutdown
 * throws.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Platform.DOLInternal.AutoLoad;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    internal class FingerprintInvalidatorLoader : AbstractDlc, ISplAutoLoadable
    {
        /// <summary>
        /// Starts empty so that a detach after an early return from Initialize shuts down nothing.
        /// </summary>
        private IList<IFingerprintInvalidator> m_HostedInvalidators = new List<IFingerprintInvalidator>();

        void ISplAutoLoadable.Initialize()
        {
            // While a library generation application context is running, no invalidators are
            // hosted.
            if (ApplicationContext<PlcLibraryGeneration>.IsRunning)
            {
                return;
            }

            var dlcManager = this.WorkingContext.DlcManager;

            var coreContext = GetCoreContext(dlcManager);
            if (coreContext == null || coreContext.IsReadOnly)
            {
                // don't do anything when no writable core context is available - obviously no write needed here at all!
                return;
            }

            var invalidatorFactories = FingerprintInvalidatorFactories(dlcManager);
            this.m_HostedInvalidators = CreateAndInitializeInvalidators(coreContext, invalidatorFactories);
        }

        protected override void OnDetach()
        {
            try
            {
                // It is important to call Shutdown while the host is in a valid state,
                // hence this is done explicitely before unloading the DLL.
                foreach (var invalidator in this.m_HostedInvalidators)
                {
                    invalidator.Shutdown();
                }
            }
            finally
            {
                // Cleared in finally so no invalidator stays listed after a throwing Shutdown;
                // invalidators after the throwing one are not shut down.
                this.m_HostedInvalidators.Clear();
            }

            base.OnDetach();
        }

        private static IList<IFingerprintInvalidator> CreateAndInitializeInvalidators(ICoreContext coreContext, IEnumerable<IFingerprintInvalidatorFactory> invalidatorFactories)
        {
            var returnValue = new List<IFingerprintInvalidator>();
            foreach (var invalidator in CreateInvalidatorsFromFactories(coreContext, invalidatorFactories))
            {
                // Because the factory sequence is lazy, each invalidator is created and then
                // started in turn, in the order the factories are found.
                invalidator.Startup();
                returnValue.Add(invalidator);
            }

            return returnValue;
        }

        private static IEnumerable<IFingerprintInvalidator> CreateInvalidatorsFromFactories(ICoreContext coreContext, IEnumerable<IFingerprintInvalidatorFactory> invalidatorFactories)
        {
            foreach (var invalidatorFactory in invalidatorFactories)
            {
                yield return invalidatorFactory.CreateInvalidator(coreContext);
            }
        }

        private static ICoreContext GetCoreContext(IDlcManager dlcManager)
        {
            // A null result here makes Initialize return without hosting anything.
            return (ICoreContext)dlcManager.Load("Siemens.Automation.ObjectFrame.CoreContext", false);
        }

        private static IEnumerable<IFingerprintInvalidatorFactory> FingerprintInvalidatorFactories(IDlcManager dlcManager)
        {
            var metaInfos = dlcManager.FindDlcMetaInfos(
                new DlcLoadFilter
                {
                    InterfaceIds = new List<string> { typeof(IFingerprintInvalidatorFactory).FullName }
                });

            var serviceIds = metaInfos.Select(d => d.ServiceId);
            foreach (var serviceId in serviceIds)
            {
                // Factories whose DLC load returns null are skipped rather than cast.
                var dlc = dlcManager.Load(serviceId, false);
                if (dlc != null)
                {
                    yield return (IFingerprintInvalidatorFactory)dlc;
                }
            }
        }
    }
}
