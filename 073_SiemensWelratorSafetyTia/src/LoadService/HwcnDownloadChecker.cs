/*
 * Handles load messages identified as "HwcnDownload" through the same base constructor as
 * AllSafetyBlocksDownloadChecker, but its check accepts every message unconditionally.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class HwcnDownloadChecker : LoadMessageChecker, IHwcnDownloadChecker
    {
        public HwcnDownloadChecker(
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
            get { return "HwcnDownload"; }
        }

        protected override bool CheckMessagesCore(ILoadMessage loadMessage, DownloadVariant downloadVariant)
        {
            // Every message passes whatever its content or download variant, and no updater is
            // created or consulted.
            return true;
        }
    }
}
