using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Stores the high-speed-counter capabilities of non-classic controllers. ReadProperties
    /// refreshes them from Tfp MDD keys: Count falls back to 0 and every flag falls back to false.
    /// The setters are protected, so the values change only through ReadProperties or a subclass.
    /// </summary>
    internal class MddServicePlusTechHsc :
        MddServiceTechHsc,
        IMDDPlusServiceTechHSC
    {
        #region Properties

        public int Count
        {
            get;
            protected set;            
        }

        public bool ReferenceValue_1 { get; protected set; }

        public bool ReferenceValue_2 { get; protected set; }

        public bool ReferenceValue_3 { get; protected set; }

        public bool ReferenceValue_4 { get; protected set; }

        public bool ExternalSynchronizeControl { get; protected set; }

        public bool ExternalDirectionControl { get; protected set; }

        public bool ExternalABClock { get; protected set; }

        public bool ExternalCaptureControl { get; protected set; }

        public bool SynchronousEvent { get; protected set; }

        public bool InterruptGenerationCVSV { get; protected set; }

        public bool InterruptGenerationExternalSync { get; protected set; }

        public bool InterruptGenerationExternalDirection { get; protected set; }

        public bool HardwareGate { get; protected set; }

        #endregion

        internal MddServicePlusTechHsc(IMddProperties mddProperties)
            : base(mddProperties)
        {
        }

        /// <summary>
        /// Each call overwrites every member, so a key missing from the new property set clears the
        /// old value rather than keeping it.
        /// </summary>
        public override void ReadProperties()
        {
            base.ReadProperties();

            // A Count of 0 comes back both when TfpHscCount is missing and when it is stored as 0.
            Count = GetMddPropertyOrDefault("TfpHscCount", 0);
            ReferenceValue_1 = GetMddPropertyOrDefault("TfpHscCompareLimit1", false);
            ReferenceValue_2 = GetMddPropertyOrDefault("TfpHscCompareLimit2", false);
            // ReferenceValue_3 and ReferenceValue_4 map to the upper and lower limit keys, while 1
            // and 2 map to the two compare limits.
            ReferenceValue_3 = GetMddPropertyOrDefault("TfpHscUpperLimit", false);
            ReferenceValue_4 = GetMddPropertyOrDefault("TfpHscLowerLimit", false);
            ExternalSynchronizeControl = GetMddPropertyOrDefault("TfpHscExternalSynchronizeControl", false);
            ExternalDirectionControl = GetMddPropertyOrDefault("TfpHscExternalDirectionControl", false);
            ExternalABClock = GetMddPropertyOrDefault("TfpHscExternalAbClock", false);
            ExternalCaptureControl = GetMddPropertyOrDefault("TfpHscExternalCaptureControl", false);
            SynchronousEvent = GetMddPropertyOrDefault("TfpHscSynchronousEvent", false);
            InterruptGenerationCVSV = GetMddPropertyOrDefault("TfpHscInterruptGenerationCvSv", false);
            InterruptGenerationExternalSync = GetMddPropertyOrDefault("TfpHscInterruptGenerationExternalSync", false);
            InterruptGenerationExternalDirection = GetMddPropertyOrDefault("TfpHscInterruptGenerationExternalDirection", false);
            HardwareGate = GetMddPropertyOrDefault("TfpHscHardwareGate", false);
        }
    }
}
