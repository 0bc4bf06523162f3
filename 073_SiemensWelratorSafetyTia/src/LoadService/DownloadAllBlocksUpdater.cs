/*
 * Marks one load message as part of a full download. The user cannot change it, and its input is
 * fixed at True. Its readiness comes from the base class consistency check, and SetInstruction is
 * applied last.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    class DownloadAllBlocksUpdater : LoadMessageUpdater
    {
        public DownloadAllBlocksUpdater(ILoadServiceData loadServiceData, IFailsafeObjectFactory fObjectFactory, IFailsafeDevSetting devSetting) : base(loadServiceData, fObjectFactory, devSetting)
        {
        }

        protected override void UpdateLoadMessage(ILoadMessage loadMessage)
        {
            loadMessage.ReadyForLoad = CheckForConsistentDownload(loadMessage);
            loadMessage.ReadOnly = true;
            loadMessage.SetInputValue(true.ToString(), true);
            SetInstruction(loadMessage);
        }
    }
}
