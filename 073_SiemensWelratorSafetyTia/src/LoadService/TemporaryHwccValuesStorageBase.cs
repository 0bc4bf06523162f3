/*
 * Base for temporary HWCC value storage. It captures the control-level values shared by both
 * download scenarios: FCC config, overall signature and safety system version id. Derived classes
 * decide how program info is stored and written back to the online tree.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class TemporaryHwccValuesStorageBase : ITemporaryHwccValuesStorage
    {
        public uint FccConfig { get; protected set; }
        public uint OverallSignature { get; private set; }
        /// <summary>
        /// Protected so derived classes can write the value back to a control.
        /// </summary>
        protected ushort SafetySystemVersionId { get; private set; }

        public abstract void StoreFccConfig(uint fccConfig);
        /// <summary>
        /// FCCconfig is read directly, so an exception there propagates. The other two reads fall
        /// back to 0 on specific OMS not-found errors.
        /// </summary>
        public void StoreAllRelevantFailsafeControlValues(IFailsafeControl failsafeControl)
        {
            FccConfig = failsafeControl.FCCconfig;
            SetOverallSignatureSafe(failsafeControl);
            SetSafetySystemVersionIdSafe(failsafeControl);
        }

        /// <summary>
        /// Global-node-not-found and data-object-not-found errors leave the id at 0. Any other OMS
        /// error is rethrown after the id has already been reset to 0.
        /// </summary>
        private void SetSafetySystemVersionIdSafe(IFailsafeControl failsafeControl)
        {
            try
            {
                SafetySystemVersionId = failsafeControl.CanSimulatePlcSimCommunicationValue;
            }
            catch (FOnlineOmsAccessException e)
            {
                SafetySystemVersionId = 0;
                var errorCode = (ErrorCode)e.OmsResult;
                if (errorCode != ErrorCode.FErrOmsGlobalNodeNotFound && errorCode != ErrorCode.FErrOmsDataObjectNotFound)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Only global-node-not-found is tolerated, leaving 0. Other OMS errors are rethrown with
        /// the signature already reset to 0.
        /// </summary>
        private void SetOverallSignatureSafe(IFailsafeControl failsafeControl)
        {
            try
            {
                OverallSignature = failsafeControl.OverallSignature;
            }
            catch (FOnlineOmsAccessException e)
            {
                OverallSignature = 0;
                if (e.OmsResult != (int)ErrorCode.FErrOmsGlobalNodeNotFound)
                {
                    throw;
                }
            }
        }

        public abstract void WriteTemporaryFailsafeControlValuesToOnlineTree(IFailsafeControl failsafeControl, uint lastHWCCVersion);
        public abstract void StoreHWCCExpected(uint hwccExpectedOffline);

        public abstract bool HasTempCopyOfRelevantValues { get; }
        public abstract bool HWCCExpectedOnlineEqualsOffline { get; set; }
        public abstract uint FCCconfigSwPart { get; }
        public abstract uint HWCCActual { get; }
        public abstract uint HWCCExpected { get; }
        public abstract void StoreAllRelevantFailsafeProgramInfoValues(IFailsafeProgramInfo fProgramInfo, bool hasFollowingSwDownload);
    }
}
