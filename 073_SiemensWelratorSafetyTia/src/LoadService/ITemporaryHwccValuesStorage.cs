/*
 * Keeps a temporary copy of values taken from the program info and the failsafe control, with
 * setters for the FCC config and the expected HWCC.
 * WriteTemporaryFailsafeControlValuesToOnlineTree writes them to a failsafe control.
 * HasTempCopyOfRelevantValues reports whether a copy is held. HWCCExpectedOnlineEqualsOffline is
 * the only settable property.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ITemporaryHwccValuesStorage
    {
        bool HWCCExpectedOnlineEqualsOffline { get; set; }
        uint FCCconfigSwPart { get; }
        uint HWCCActual { get; }
        uint HWCCExpected { get; }
        void StoreAllRelevantFailsafeProgramInfoValues(IFailsafeProgramInfo fProgramInfo, bool hasFollowingSwDownload);
        void StoreAllRelevantFailsafeControlValues(IFailsafeControl failsafeControl);
        bool HasTempCopyOfRelevantValues { get; }
        void StoreFccConfig(uint fcCconfig);
        uint FccConfig { get; }
        uint OverallSignature {get; }
        /// <summary>
        /// The lastHwccVersion argument has the same type as the result of
        /// IHwccHandler.GetLatestHwccVersion.
        /// </summary>
        void WriteTemporaryFailsafeControlValuesToOnlineTree(IFailsafeControl failsafeControl,uint lastHwccVersion);
        void StoreHWCCExpected(uint hwccExpectedOffline);
    }
}
