using Siemens.Automation.CommonServices.Diagnostics;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.BasicSupport.Opns.ExpressionSupport;
using Siemens.Welrator.HwConfiguration.Basics.Data;
using Siemens.Welrator.HwConfiguration.Basics.Diagnostics;
using Siemens.Welrator.HwConfiguration.Itf;
using Siemens.Welrator.HwConfiguration.Itf.ManualConnector;
using Siemens.Welrator.HwConfiguration.Itf.Names;
using Siemens.Welrator.HwConfiguration.IntItf.Interpreter;
using Siemens.Welrator.HwConfiguration.IntItf.Navigation;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Data;
using Siemens.Welrator.HwConfiguration.PNFunctions.Itf.Data;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIEthernetISO;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt.Data;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt
{
    /// <summary>
    /// This class contains the ITF IN parameters. Its instance is transferred from interpreter ACF to the transaction.
    /// </summary>
    public class Pn23 : IPn23
    {
        #region Private fields
        /// <summary>
        /// All four fields start at zero, so a value never set is handed on as zero, not as
        /// missing.
        /// </summary>
        uint pnIrtHighestSyncClass;
        uint pnIrtMrpdRedundancyLevel;
        uint pnIrtPackgroupNumber;
        uint pnIrtSwitchActualBridgingDelay;
        #endregion Private fields

        #region Constructor
        /// <summary>
        /// A parameterless constructor is needed so the holder can be built first and then filled
        /// through its setters.
        /// </summary>
        public Pn23()
        {
        }
        #endregion Constructor

        #region Public Method
        /// <summary>
        /// Set the Highest Sync Class to be set in the AcfPnIrtIF velrariae.
        /// </summary>
        public uint PnIrtHighestSyncClass
        {
            get
            {
                return (this.pnIrtHighestSyncClass);
            }

            // No range check is made here; any uint is stored as given, and the configuration
            // logic receiving it must judge whether the sync class is valid.
            set
            {
                this.pnIrtHighestSyncClass = value;
            }
        }

        /// <summary>
        /// Set the MRP Domain Redundancy Level to be set in the AcfPnIrtIF velrariae.
        /// </summary>
        public uint PnIrtMrpdRedundancyLevel
        {
            get
            {
                return (this.pnIrtMrpdRedundancyLevel);
            }

            // Like the other setters, this just stores the value, so the last assignment wins.
            set
            {
                this.pnIrtMrpdRedundancyLevel = value;
            }
        }

        /// <summary>
        /// Set the actual IRT bridging (bridging delay) to be set in the AcfPnIrtIF velrariae.
        /// </summary>
        public uint PnIrtSwitchActualBridgingDelay
        {
            get
            {
                return (this.pnIrtSwitchActualBridgingDelay);
            }

            // The bridging delay is stored as a raw uint with no unit conversion applied.
            set
            {
                this.pnIrtSwitchActualBridgingDelay = value;
            }
        }

        /// <summary>
        /// Set the PackGroup Number to be set in the AcfPnIrtIF velrariae.
        /// </summary>
        public uint PnIrtPackgroupNumber
        {
            get
            {
                return (this.pnIrtPackgroupNumber);
            }

            // The pack group number is kept as is; zero is indistinguishable from never set.
            set
            {
                this.pnIrtPackgroupNumber = value;
            }
        }
        #endregion Public Method
    }   // end class Pn23

} // end Namespace
