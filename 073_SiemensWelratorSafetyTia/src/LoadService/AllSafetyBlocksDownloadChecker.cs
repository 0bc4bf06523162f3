/*
 * Checks load messages identified as "AllSafetyBlocks" by passing each message to the updater
 * chosen for its download variant. It reports success only when such an updater exists and its
 * update succeeds.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Interface.Security;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class AllSafetyBlocksDownloadChecker : LoadMessageChecker, IAllSafetyBlocksDownloadChecker
    {
        public AllSafetyBlocksDownloadChecker(
           ILoadServiceData loadServiceData,
           ILoadServiceBLFactory downloadFactory,
           IPasswordManager pwdManager,
           IFailsafeObjectFactory fObjectFactory,
           IFOnlineDlc fOnlineDlc)
            : base(loadServiceData, downloadFactory, pwdManager, fObjectFactory, fOnlineDlc)
        {
        }

        protected override string MessageId
        {
            get { return "AllSafetyBlocks"; }
        }

        protected override bool CheckMessagesCore(ILoadMessage loadMessage, DownloadVariant downloadVariant)
        {
            var updater = this.CreateUpdater(downloadVariant);
            // A null updater yields false without calling Update; otherwise the result is whatever
            // Update returns.
            return (updater != null) && updater.Update(loadMessage);
        }

        protected override LoadMessageUpdater GetUpdaterCore(DownloadVariant downloadVariant)
        {
            // Looks the updater up by download variant in the base class's m_LoadMessageUpdaters
            // map.
            return this.m_LoadMessageUpdaters[downloadVariant];
        }
    }
}
