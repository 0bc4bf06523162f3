/*
 * Lets the user choose whether a block takes part in a selective download. The input mirrors the
 * block's UserSelected flag, and readiness comes from the consistency check. Unlike the other
 * updaters here, this one leaves the message editable.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    class SelectiveDownloadUpdater : LoadMessageUpdater
    {
        public SelectiveDownloadUpdater(ILoadServiceData loadServiceData, IFailsafeObjectFactory fObjectFactory, IFailsafeDevSetting devSetting) : base(loadServiceData, fObjectFactory, devSetting)
        {
        }

        protected override void UpdateLoadMessage(ILoadMessage loadMessage)
        {
            // A direct cast, so a PrivateObject of another type throws InvalidCastException.
            DownloadBlockDefinition blockDef = (DownloadBlockDefinition)loadMessage.PrivateObject;

            loadMessage.SetInputValue(blockDef.UserSelected.ToString(), true);
            loadMessage.ReadyForLoad = CheckForConsistentDownload(loadMessage);
            loadMessage.ReadOnly = false;
            SetInstruction(loadMessage);
        }
    }
}
