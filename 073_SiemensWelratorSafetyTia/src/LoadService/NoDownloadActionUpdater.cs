/*
 * Handles a load message that needs no download. It is always reported ready with
 * LoadMessageStatus.Ok, and the consistency check is never called. The message is locked, and its
 * input is fixed at False before SetInstruction runs.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    class NoDownloadActionUpdater : LoadMessageUpdater
    {
        public NoDownloadActionUpdater(ILoadServiceData loadServiceData, IFailsafeObjectFactory fObjectFactory, IFailsafeDevSetting devSetting) : base(loadServiceData, fObjectFactory, devSetting)
        {
        }

        protected override void UpdateLoadMessage(ILoadMessage loadMessage)
        {
            loadMessage.ReadyForLoad = LoadMessageStatus.Ok;
            loadMessage.ReadOnly = true;
            loadMessage.SetInputValue(false.ToString(), true);
            SetInstruction(loadMessage);
        }
    }
}
