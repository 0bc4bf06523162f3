/*
 * Event support that opts into every table event: each of the six flags returns true, so
 * VarTableEventHandler subscribes to all of them on the given table.
 */
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
    /// <summary>
    /// VatMonitoring spezifische EventSupport.
    /// </summary>
    internal class VatMonitoringEventSupport : IVarTableEventSupport
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the VatMonitoringEventSupport class.
        /// </summary>
        public VatMonitoringEventSupport(IVarTableInternal table)
        {
            // The table is stored without a null check. VarTableEventHandler reads it through this
            // property on every subscribe and unsubscribe.
            Table = table;
        }

        #endregion

        #region Propeties

        public IVarTableInternal Table { get; }

        public bool SignInForDeviceResult
        {
            get
            { return true; }
        }

        public bool SignInForDeviceConditionChanged
        {
            get
            { return true; }
        }

        public bool SignInForMonitorJobResults
        {
            get
            { return true; }
        }

        public bool SignInForJobLimitationExceeded
        {
            get
            { return true; }
        }

        public bool SignInForMarkJobResults
        {
            get
            { return true; }
        }

        public bool SignInForLegitimationErrors
        {
            get
            { return true; }
        }

        #endregion
    }
}
