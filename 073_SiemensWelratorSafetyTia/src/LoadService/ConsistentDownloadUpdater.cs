/*
 * Fills in one load message for a consistent download. The message is enabled and locked against
 * edits. Its input is forced to True when the download type is selective, and otherwise copies the
 * block's UserSelected flag. Readiness comes from the base class check, and then SetInstruction
 * runs.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    class ConsistentDownloadUpdater : LoadMessageUpdater
    {
        public ConsistentDownloadUpdater(ILoadServiceData loadServiceData, IFailsafeObjectFactory fObjectFactory, IFailsafeDevSetting devSetting) : base(loadServiceData, fObjectFactory, devSetting)
        {
        }

        protected override void UpdateLoadMessage(ILoadMessage loadMessage)
        {
            // A direct cast, so a PrivateObject of another type throws InvalidCastException.
            DownloadBlockDefinition blockDef = (DownloadBlockDefinition)loadMessage.PrivateObject;

            loadMessage.Enabled = true;
            loadMessage.ReadOnly = true;
            if (LoadServiceData.DownloadType.IsSelective) loadMessage.SetInputValue(true.ToString(), true);
            else loadMessage.SetInputValue(blockDef.UserSelected.ToString(), true);

            loadMessage.ReadyForLoad = CheckForConsistentDownload(loadMessage);
            SetInstruction(loadMessage);
        }
    }
}
