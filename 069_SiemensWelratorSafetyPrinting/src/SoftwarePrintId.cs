using System;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Public definition of a software properties identifier for the print environment of TIS.
    /// 
    /// Don't remove or rename as this break internal preset filters
    /// </summary>
    [Obsolete("This class is going to be removed with the next TIS release")]
    public static class SoftwarePrintId
    {
        /// <summary>
        /// Id of the behaviour after channel fault property
        /// </summary>
        public const string BehaviorAfterChannelFault = "Software_BehaviorAfterChannelFault";

        /// <summary>
        /// Id of the monitoring time property
        /// </summary>
        public const string MonitoringTime = "Software_MonitoringTime";

        /// <summary>
        /// Id of the fNamed data block FB property
        /// </summary>
        public const string DbName = "Software_DbName";

        /// <summary>
        /// Id of the fUseDataBlockNumber data block FB property
        /// </summary>
        public const string DbNumber = "Software_DbNumber";

        /// <summary>
        /// Id of the fDbUsedRuntimegroup data block property
        /// </summary>
        public const string DbUsedInRuntimegroup = "Software_DbUsedInRuntimegroup";

        /// <summary>
        /// Id of the input start address property
        /// </summary>
        public const string StartAddressInput = "Software_StartAddressInput";

        /// <summary>
        /// Id of the output start address property
        /// </summary>
        public const string StartAddressOutput = "Software_StartAddressOutput";

        /// <summary>
        /// Id of the fHardwareIdentifier
        /// </summary>
        public const string HardwareIdentifier = "Software_HardwareIdentifier";

        /// <summary>
        /// Id of the fPassivation
        /// </summary>
        public const string FPassivation = "Software_FPassivation";

        /// <summary>
        /// Id of the Activated CRC  
        /// </summary>
        public const string FCrcSeed = "Software_FCrcSeed";
    }
}
