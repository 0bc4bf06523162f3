/*
 * Holds failsafe program info and control values across a hardware download so they can be written
 * back to the online tree afterwards. Store captures a serialized copy of the program info,
 * optionally with its lists cleared. StoreHWCCExpected and StoreFccConfig adjust the held values.
 * WriteTemporaryFailsafeControlValuesToOnlineTree puts the copy and the base-class values onto a
 * control and writes it. HWCCExpected cannot be read in this scenario.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class TemporaryHwDownloadHwccValuesStorage : TemporaryHwccValuesStorageBase
    {
        private const string ExceptionText = "Do not call this method during HW download! It's not HWCC relevant in this scenario.";
        private IFailsafeProgramInfo m_FailsafeProgramInfoTempCopy;
        public override bool HWCCExpectedOnlineEqualsOffline { get; set; }

        /// <summary>
        /// Both getters return 0 while no copy has been stored.
        /// </summary>
        public override uint FCCconfigSwPart => m_FailsafeProgramInfoTempCopy == null ? 0 : m_FailsafeProgramInfoTempCopy.FCCconfigSwPart;
        public override uint HWCCActual => m_FailsafeProgramInfoTempCopy == null ? 0 : m_FailsafeProgramInfoTempCopy.HWCCactual;
        public override uint HWCCExpected => throw new NotSupportedException(ExceptionText);

        public override void StoreAllRelevantFailsafeProgramInfoValues(IFailsafeProgramInfo fProgramInfo, bool hasFollowingSwDownload)
        {
            // Builds the copy by converting fProgramInfo to a stream with the V14 serializable
            // format and reading it back. ConsistentUploadEnabled is passed to the conversion.
            m_FailsafeProgramInfoTempCopy = GetDeepCopyOfFailsafeProgramInfo(fProgramInfo);

            if (hasFollowingSwDownload)
            {
                // When a software download follows, the copy's lists are cleared.
                m_FailsafeProgramInfoTempCopy.ClearLists();
            }
        }

        private static IFailsafeProgramInfo GetDeepCopyOfFailsafeProgramInfo(IFailsafeProgramInfo objectToCopy)
        {
            var programInfoConverter = new ProgramInfoConverter(() => new FailsafeProgramInfoSerializableV14(), new OnlinePersistanceSerializer<FailsafeProgramInfoSerializableV14>());
            var copyOfProgramInfo = programInfoConverter.ConvertBlObjectToStream(objectToCopy, objectToCopy.ConsistentUploadEnabled);
            return programInfoConverter.ConvertStreamToBlObject(copyOfProgramInfo);
        }

        public override bool HasTempCopyOfRelevantValues => m_FailsafeProgramInfoTempCopy != null;
        public override void StoreFccConfig(uint fccConfig)
        {
            FccConfig = fccConfig;
        }

        /// <summary>
        /// Requires a stored copy, since the copy is dereferenced without a check. The version is
        /// stamped onto the copy before it replaces the control's program info. The IFR hash is the
        /// control's GetHashCode as bytes. WriteToOnlineTree runs last, so every value set above is
        /// included.
        /// </summary>
        public override void WriteTemporaryFailsafeControlValuesToOnlineTree(IFailsafeControl failsafeControl, uint lastHWCCVersion)
        {
            m_FailsafeProgramInfoTempCopy.HWCCversion = lastHWCCVersion;
            failsafeControl.FailsafeProgramInfo = m_FailsafeProgramInfoTempCopy;
            failsafeControl.SetFCCconfig(FccConfig);
            failsafeControl.SetOverallSignature(OverallSignature);
            failsafeControl.CanSimulatePlcSimCommunicationValue = SafetySystemVersionId;
            failsafeControl.SetFailsafeControlFailsafeIfrHash(BitConverter.GetBytes(failsafeControl.GetHashCode()));
            failsafeControl.WriteToOnlineTree();
        }

        /// <summary>
        /// Writes into the stored copy, so Store must have run first.
        /// </summary>
        public override void StoreHWCCExpected(uint hwccExpectedOffline)
        {
            m_FailsafeProgramInfoTempCopy.HWCCexpected = hwccExpectedOffline;
        }
    }
}
