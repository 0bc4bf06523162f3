using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Stores trace and test-interface limits and flags for non-classic controllers. ReadProperties
    /// refreshes them from Iecpl MDD keys after the base read, with a fixed fallback for each key.
    /// The setters are private, so the values change only through ReadProperties.
    /// </summary>
    internal sealed class MddServicePlusTis : MddServiceTis, IMDDPlusServiceTis
    {
        #region Properties

        public bool EnableOutputJob
        {
            get;
            private set;
        }

        public bool RequestSequenceNumber
        {
            get;
            private set;
        }

        public byte TrickTriggerLevel { get; private set; }

        public bool TimestampInCodeAddressTrigger { get; private set; }

        public byte PerformanceCounterWidth
        {
            get;
            private set;
        }

        public int MaxMonitorAddresses { get; private set; }
        public int MaxModifyAddresses { get; private set; }
        public int MaxForceAddresses { get; private set; }

        public int MaxWatchPointsPerJob
        {
            get;
            private set;
        }

        public int MaxWatchPointAddresses
        {
            get;
            private set;
        }

        public int MaxBreakPointAddresses
        {
            get;
            private set;
        }

        public int MaxStackSize { get; private set; }

        public int MaxNonDisturbingJobsPerSession
        {
            get;
            private set;
        }

        public bool SignaturesInRequest
        {
            get;
            private set;
        }

        public int MaxTraceMeasurements { get; private set; }
        
        public long TraceFeatures { get; private set; }

        #endregion

        internal MddServicePlusTis(IMddProperties mddProperties) 
            : base(mddProperties)
        {}

        public override void ReadProperties()
        {
            base.ReadProperties();

            EnableOutputJob = GetMddPropertyOrDefault("IecplEnableOutputJob", false);
            // LittleEndian is inherited, but this override sets it from IecplLittleEndian and
            // falls back to false.
            LittleEndian = GetMddPropertyOrDefault("IecplLittleEndian", false);
            RequestSequenceNumber = GetMddPropertyOrDefault("IecplTisRequestSequenceNumber", false);
            // The (byte) cast makes the type argument byte, so the property is read as a byte
            // rather than as an int.
            TrickTriggerLevel = GetMddPropertyOrDefault("IecplTrickTriggerLevel", (byte)0);
            TimestampInCodeAddressTrigger = GetMddPropertyOrDefault("IecplTisTimestampInCodeAddressTrigger", false);
            // Falls back to a counter width of 32 when the key is absent.
            PerformanceCounterWidth = GetMddPropertyOrDefault("IecplTisPerformanceCounterWidth", (byte)32);
            // The address limits fall back to 200 each, the watch-point and break-point limits to
            // 50, and the stack size and job limits to 10.
            MaxMonitorAddresses = GetMddPropertyOrDefault("IecplTisMaxMonitorAddresses", 200);
            MaxModifyAddresses = GetMddPropertyOrDefault("IecplTisMaxModifyAddresses", 200);
            MaxForceAddresses = GetMddPropertyOrDefault("IecplTisMaxForceAddresses", 200);
            MaxWatchPointsPerJob = GetMddPropertyOrDefault("IecplTisMaxWatchPointsPerJob", 50); 
            MaxWatchPointAddresses = GetMddPropertyOrDefault("IecplTisMaxWatchPointAddresses", 50);
            MaxBreakPointAddresses = GetMddPropertyOrDefault("IecplTisMaxBreakPointAddresses", 50);
            MaxStackSize = GetMddPropertyOrDefault("IecplTisMaxStackSize", 10);
            MaxNonDisturbingJobsPerSession = GetMddPropertyOrDefault("IecplTisMaxNonDisturbingJobsPerSession", 10);
            SignaturesInRequest = GetMddPropertyOrDefault("IecplTisSignaturesInRequest", false);
            // Unlike the other limits, this one falls back to 0.
            MaxTraceMeasurements = GetMddPropertyOrDefault("IecplTisMaxTotalTraceMeasurements", 0);
            // The literal 24 makes the type argument int, so the value is read as an int and
            // widened to long.
            TraceFeatures = GetMddPropertyOrDefault("IecplTisTraceFeatures", 24);
        }
    }
}
