/*
 * Runs the safety checks before a station upload and finishes each uploaded block.
 * CheckBeforeUpload reads the failsafe program info from the CPU and shows a message for each
 * reason the upload is not allowed: no program info, consistent upload disabled, differing
 * hardware, or missing safety rights on a protected project. CompleteUploadBlock copies the
 * compliance flag onto UDTs directly and hands every other block to the injected transformers in
 * turn.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface;
using FOM = Siemens.Welrator.Safety.Interface.FOM;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class PlusBlocksStationUpload : FailsafeStationUpload
    {
        private readonly IEnumerable<IUploadTransformer> m_UploadTransformers;

        public bool IsCheckBeforeUploadFailed { get; set; }

        internal PlusBlocksStationUpload(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase, IEnumerable<IUploadTransformer> uploadTransformers) : base(loadServiceData, dtoLoadServiceBase)
        {
            m_UploadTransformers = uploadTransformers;
            IsCheckBeforeUploadFailed = false;
        }

        public override void CheckBeforeUpload()
        {
            if (FailsafeOnlineService.TryGetFailsafeProgramInfo(out IFailsafeProgramInfo fProgramInfo, true) == false)
            {
                LoadPreviewMessageDisplay.DisplayNoStationUploadAllowed(LoadServiceData);
            }
            else
            {
                if (!fProgramInfo.ConsistentUploadEnabled)
                {
                    LoadPreviewMessageDisplay.DisplayNoStationUploadAllowedBecauseConsistentUploadIsDisabled(LoadServiceData);
                    // Only this check sets the failed flag; the other checks just display their
                    // message.
                    IsCheckBeforeUploadFailed = true;
                }
                if (IsHardwareDifferent(fProgramInfo))
                {
                    LoadPreviewMessageDisplay.DisplayNoStationUploadAllowedBecauseHardwareDiffer(LoadServiceData);
                }
                if (m_UmacAuthorization.IsProjectProtected && !m_UmacAuthorization.HasUserSafetyRight())
                {
                    LoadPreviewMessageDisplay.NoStationUploadAllowedDueToMissingUserRights(LoadServiceData);
                }
            }
        }

        public override Error CompleteUploadBlock(Rid onlineObjectRid, ICoreObject offlineCoreObject)
        {
            if (offlineCoreObject.IsTypeOf(typeof(UserTypeData)))
            {
                // The online UDT is found by the RID of the uploaded object, and its compliance
                // flag is written to the offline UDT.
                IFOnlineUdt fOnlineUdt = FailsafeOnlineService.GetOnlineUdtFromEsOnlineTree(onlineObjectRid.RID);
                m_FObjectFactory.Create<global::Siemens.Welrator.Safety.Interface.FOM.IUdt>(offlineCoreObject).IsFailsafeCompliant = fOnlineUdt.FailsafeCompliant;
            }
            else
            {
                foreach (IUploadTransformer uploadTransformer in m_UploadTransformers)
                {
                    Error error = uploadTransformer.CompleteUploadBlock(FailsafeOnlineService, onlineObjectRid, offlineCoreObject);
                    // The first failing transformer ends the loop and its error is returned, so
                    // later transformers do not run for this block.
                    if (error.Failed)
                    {
                        return error;
                    }
                }
            }

            return new Error();
        }

        private bool IsHardwareDifferent(IFailsafeProgramInfo fProgramInfo)
        {
            ILoadServiceOfflineTargetData loadServiceOfflineTargetData = LoadServiceData.LoadServiceOfflineTargetData;

            // Without an offline F-CPU there is nothing to compare, so the hardware counts as
            // different.
            if (!loadServiceOfflineTargetData.HasFCpu)
            {
                return true;
            }

            // For a device upload the signature comparison is skipped and the hardware is treated
            // as matching.
            if (IsStationUpload(LoadServiceData))
            {
                return false;
            }

            global::Siemens.Welrator.Safety.Interface.FOM.IFCpu fCpu = loadServiceOfflineTargetData.FCpu;
            if (fCpu.FunctionalHardwareSignatureExpected != fProgramInfo.FunctionalHardwareSignatureActual)
            {
                return true;
            }

            if (fCpu.SystemHardwareSignatureExpected != fProgramInfo.SafetyHardwareSignatureActual)
            {
                return true;
            }

            // The expected combined checksum is the sum of both expected signatures. For example,
            // 10 and 20 give 30, which HWCCactual must equal once HWCCexpected and HWCCactual
            // agree with each other.
            uint expectedCombinedChecksum = fCpu.FunctionalHardwareSignatureExpected + fCpu.SystemHardwareSignatureExpected;
            if (fProgramInfo.HWCCexpected != fProgramInfo.HWCCactual)
            {
                return true;
            }

            if (fProgramInfo.HWCCactual != expectedCombinedChecksum)
            {
                return true;
            }

            return false;
        }

        private bool IsStationUpload(ILoadServiceData loadServiceData)
        {
            // Convert.ToBoolean returns false for a null string, so a non-string DeviceUpload
            // value means no device upload; text other than true or false throws.
            return System.Convert.ToBoolean(loadServiceData.LoadCommand.Arguments["DeviceUpload"] as string);
        }
    }
}
