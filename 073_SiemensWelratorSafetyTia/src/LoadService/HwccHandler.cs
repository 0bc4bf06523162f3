/*
 * Answers questions about the hardware checksum (HWCC) for the load service from a failsafe
 * control's program info and from an offline F-CPU. It also delegates FCC hardware calculation to
 * the signature service. It hands a snapshot of the control's values to the shared temporary
 * storage. SetFailsafeControl must run before any member that reads FailsafeControl.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class HwccHandler : IHwccHandler
    {
        /// <summary>
        /// Null until SetFailsafeControl is called. IsHWCCActive, the online getters and
        /// StoreAllRelevantFailsafeControlValues dereference it without a check, so callers should
        /// test HasFailsafeControl first.
        /// </summary>
        private IFailsafeControl FailsafeControl { get; set; }
        private IFailsafeSignatureService SignatureService { get; }
        public ITemporaryHwccValuesStorage TemporaryHWCCValuesStorage { get; }

        public bool HasFailsafeControl => FailsafeControl != null;

        public HwccHandler(ITemporaryHwccValuesStorage temporaryHwccValuesStorage, IFailsafeSignatureService signatureService)
        {
            SignatureService = signatureService;
            TemporaryHWCCValuesStorage = temporaryHwccValuesStorage;
        }

        public void SetFailsafeControl(IFailsafeControl failsafeControl)
        {
            if (failsafeControl == null)
            {
                throw new ArgumentNullException(nameof(failsafeControl));
            }

            FailsafeControl = failsafeControl;
        }

        public bool IsHWCCActive()
        {
            return FailsafeControl.FailsafeProgramInfo.HWCCversion != LoadServiceHWCCVersionConst.NoHWCCSupported;
        }

        public uint GetHWCCExpectedOnline()
        {
            return FailsafeControl.FailsafeProgramInfo.HWCCexpected;
        }

        public uint GetHWCCActualOnline()
        {
            return FailsafeControl.FailsafeProgramInfo.HWCCactual;
        }

        /// <summary>
        /// A null cpu, or one that is not an IFCpu, makes the cast yield null. Either case returns
        /// the NoHWCCSupported constant instead of throwing.
        /// </summary>
        public uint GetHWCCExpectedOffline(IUnspecificCpu cpu)
        {
            var fCpu = cpu as IFCpu;
            if (fCpu == null)
            {
                return LoadServiceHWCCVersionConst.NoHWCCSupported;
            }

            return fCpu.HWCCExpected;
        }

        /// <summary>
        /// Program info values are stored before the control-level values (FCC config, signature,
        /// version id). The flag is passed through unchanged for the storage to interpret.
        /// </summary>
        public void StoreAllRelevantFailsafeControlValues(bool hasFollowingSwDownload = false)
        {
            TemporaryHWCCValuesStorage.StoreAllRelevantFailsafeProgramInfoValues(FailsafeControl.FailsafeProgramInfo, hasFollowingSwDownload);
            TemporaryHWCCValuesStorage.StoreAllRelevantFailsafeControlValues(FailsafeControl);
        }

        public uint CalcFccConfigHardware(IUnspecificCpu unspecificOfflineCpu, uint fccSwPartOnline)
        {
            return SignatureService.CalculateFccConfigHardware(unspecificOfflineCpu, fccSwPartOnline);
        }

        /// <summary>
        /// Takes the largest member of HwccVersions. Adding a higher version member to the enum
        /// raises the result with no other change.
        /// </summary>
        public uint GetLatestHwccVersion()
        {
            return (uint)Enum.GetValues(typeof(HwccVersions)).Cast<HwccVersions>().Max();
        }

        /// <summary>
        /// The member values come from LoadServiceHWCCVersionConst, so the maximum tracks those
        /// constants.
        /// </summary>
        private enum HwccVersions
        {
            NoHwccAvailable = LoadServiceHWCCVersionConst.NoHWCCSupported,
            HwccVersion1 = LoadServiceHWCCVersionConst.HWCCVersion1
        }
    }
}
