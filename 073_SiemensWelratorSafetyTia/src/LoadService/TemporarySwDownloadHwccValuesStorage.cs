/*
 * Temporary HWCC storage for a software download. It keeps only the expected HWCC from the program
 * info and writes it back, together with a version, onto the control's existing program info.
 * Members that do not apply to this scenario throw NotSupportedException.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class TemporarySwDownloadHwccValuesStorage : TemporaryHwccValuesStorageBase
    {
        private const string ExceptionText = "Do not call this method during SW download! It's not HWCC relevant in this scenario.";
        private bool m_HasTempCopyOfRelevantValues;
        private uint m_HwccExpected;
        public override bool HWCCExpectedOnlineEqualsOffline { get => throw new NotSupportedException(ExceptionText); set => throw new NotSupportedException(ExceptionText); }
        public override uint FCCconfigSwPart => throw new NotSupportedException(ExceptionText);
        public override uint HWCCActual => throw new NotSupportedException(ExceptionText);
        public override uint HWCCExpected => m_HwccExpected;
        /// <summary>
        /// hasFollowingSwDownload is ignored. Only HWCCexpected is kept, and the stored flag is
        /// set.
        /// </summary>
        public override void StoreAllRelevantFailsafeProgramInfoValues(IFailsafeProgramInfo fProgramInfo, bool hasFollowingSwDownload)
        {
            m_HasTempCopyOfRelevantValues = true;
            m_HwccExpected = fProgramInfo.HWCCexpected;
        }

        public override bool HasTempCopyOfRelevantValues => m_HasTempCopyOfRelevantValues;
        /// <summary>
        /// Because this throws, FccConfig here is set only through
        /// StoreAllRelevantFailsafeControlValues.
        /// </summary>
        public override void StoreFccConfig(uint fccConfig)
        {
            throw new NotSupportedException(ExceptionText);
        }

        /// <summary>
        /// Modifies the control's current program info in place and does not call
        /// WriteToOnlineTree. If nothing was stored, the expected value written is 0.
        /// </summary>
        public override void WriteTemporaryFailsafeControlValuesToOnlineTree(IFailsafeControl failsafeControl, uint lastHWCCVersion)
        {
            failsafeControl.FailsafeProgramInfo.HWCCversion = lastHWCCVersion;
            failsafeControl.FailsafeProgramInfo.HWCCexpected = m_HwccExpected;
        }

        public override void StoreHWCCExpected(uint hWCCExpectedOffline)
        {
            throw new NotSupportedException(ExceptionText);
        }
    }
}
