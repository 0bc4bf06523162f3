/*
 * Rebuilds the safety data of the offline F-CPU from the online failsafe program during a station
 * upload. InitUpload clears the offline runtime groups first, Upload runs the upload regenerators,
 * and PostUpload runs the post-upload regenerators before the base post-upload step. Upload and
 * PostUpload each build their regeneration data afresh from the online program info.
 */
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class PlusSafetyStationUpload : FailsafeStationUpload
    {
        protected IDataRegeneratorFactory DataRegeneratorFactory { get; }

        internal PlusSafetyStationUpload(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase)
            : base(loadServiceData, dtoLoadServiceBase)
        {
            DataRegeneratorFactory = dtoLoadServiceBase.DataRegeneratorFactory;
        }

        public override void InitUpload()
        {
            LoadServiceData.LoadServiceOfflineTargetData.FCpu.FailsafeProgram.Runtimegroups.ForEach(t => t.Delete());
        }

        public override bool Upload()
        {
            // If no program info can be read, Upload returns true without regenerating; otherwise
            // the result is whether every regenerator succeeded.
            return TryCreateRegenerationData(out IOnlineRegenerationData onlineRegenerationData) == false ||
                   RegenerateSafetyData(onlineRegenerationData);
        }

        private bool RegenerateSafetyData(IOnlineRegenerationData onlineRegenerationData)
        {
            // All stops at the first regenerator that returns false, so the later ones do not run.
            return DataRegeneratorFactory.CreateUploadOnlineDataRegenerator(onlineRegenerationData, LoadServiceData).All(t => t.Regenerate());
        }

        public override bool PostUpload()
        {
            bool isPostRegenerationSuccessful = true;

            if (TryCreateRegenerationData(out IOnlineRegenerationData onlineRegenerationData))
            {
                isPostRegenerationSuccessful = DataRegeneratorFactory
                    .CreatePostUploadOnlineDataRegenerator(onlineRegenerationData).All(t => t.Regenerate());
            }

            // The base step runs even when post regeneration failed, because that result is taken
            // before the two are combined.
            return base.PostUpload() && isPostRegenerationSuccessful;
        }

        protected virtual IOnlineRegenerationData CreateRegenerationData(IFailsafeProgramInfo fOnlineProgramInfo)
        {
            return DataRegeneratorFactory.CreateOnlineRegenerationData(FailsafeOnlineService, LoadServiceData.LoadServiceOfflineTargetData.FCpu, fOnlineProgramInfo);
        }

        private bool TryCreateRegenerationData(out IOnlineRegenerationData onlineRegenerationData)
        {
            if (FailsafeOnlineService.TryGetFailsafeProgramInfo(out IFailsafeProgramInfo fOnlineProgramInfo, true) == false)
            {
                onlineRegenerationData = null;
                return false;
            }

            onlineRegenerationData = CreateRegenerationData(fOnlineProgramInfo);
            return true;
        }
    }
}
