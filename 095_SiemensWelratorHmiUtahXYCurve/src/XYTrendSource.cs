/*
 * Holds the data sources for one XY trend: trend tag, array tag and archive entry handles for each
 * axis, a shared archive handle, display names, per-axis pulse values and an info text, all
 * exposed as plain get/set properties whose setters do no checking. The constructor sets both
 * pulses to 1 and the info text to a placeholder. It also sets the trend tag and archive handles
 * to HmiObjectHandle.Empty and marks the source as saved. Pulse limits are offered only through
 * DoGetUserInputConstraints, which hands one lazily created static constraints object to both
 * pulse properties.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    public class XYTrendSource : IXYTrendSource
    {

        #region Private & Protected member variables

        private decimal xAxispulse;
        private decimal yAxispulse;
        private string infoText;
        private HmiObjectHandle xAxisTrendTag;
        private HmiObjectHandle yAxisTrendTag;
        private HmiObjectHandle xAxisArrayTag;
        private HmiObjectHandle yAxisArrayTag;
        private HmiObjectHandle archive;
        private HmiObjectHandle xAxisArchiveEntry;
        private HmiObjectHandle yAxisArchiveEntry;
        private string xAxisDisplayName;
        private string yAxisDisplayName;
        /// <summary>
        /// Starts true in the constructor; this class never clears it, and callers change it only
        /// through Saved.
        /// </summary>
        private bool saved;

        /// <summary>
        /// reference to the parent IHmiXYCurve object
        /// </summary>
        private IHmiXYCurve curveObject;

        /// <summary>
        /// Shared by every instance and built on first use by PulseConstraints; it stays null until
        /// a pulse property first asks for constraints.
        /// </summary>
        private static IUserInputConstraints pulseConstraints = null;

        #endregion

        #region Constructor

        public XYTrendSource(IHmiXYCurve curve)
        {
            this.curveObject = curve;
            // Convert.ToDecimal(1.0) turns the double 1.0 into decimal 1, the starting pulse for
            // both axes, which lies inside the 0.1 to 3600 range that PulseConstraints allows.
            this.xAxispulse = Convert.ToDecimal(1.0);
            this.yAxispulse = Convert.ToDecimal(1.0);
            this.infoText = "[...]";
            this.xAxisTrendTag = HmiObjectHandle.Empty;
            this.yAxisTrendTag = HmiObjectHandle.Empty;
            this.archive = HmiObjectHandle.Empty;
            this.xAxisArchiveEntry = HmiObjectHandle.Empty;
            this.yAxisArchiveEntry = HmiObjectHandle.Empty;
            this.saved = true;
        }

        #endregion

        #region Public member variables

        public HmiObjectHandle Archive
        {
            get { return archive; }
            set { archive = value; }
        }

        public HmiObjectHandle XAxisArchiveEntry
        {
            get { return xAxisArchiveEntry; }
            set { xAxisArchiveEntry = value; }
        }

        public HmiObjectHandle YAxisArchiveEntry
        {
            get { return yAxisArchiveEntry; }
            set { yAxisArchiveEntry = value; }
        }

        public bool Saved
        {
            get { return saved; }
            set { saved = value; }
        }

        #endregion

        #region IXYTrendSource Members

        public HmiObjectHandle XAxisTrendTag
        {
            get { return this.xAxisTrendTag; }
            set { this.xAxisTrendTag = value; }
        }

        public HmiObjectHandle YAxisTrendTag
        {
            get { return this.yAxisTrendTag; }
            set { this.yAxisTrendTag = value; }
        }

        public HmiObjectHandle XAxisArrayTag
        {
            get { return this.xAxisArrayTag; }
            set { this.xAxisArrayTag = value; }
        }

        public HmiObjectHandle YAxisArrayTag
        {
            get { return this.yAxisArrayTag; }
            set { this.yAxisArrayTag = value; }
        }

        public string XAxisDisplayName
        {
            get { return xAxisDisplayName; }
            set { xAxisDisplayName = value; }
        }

        public string YAxisDisplayName
        {
            get { return yAxisDisplayName; }
            set { yAxisDisplayName = value; }
        }

        /// <summary>
        /// indicated the pulse of the trend x axis
        /// </summary>
        public decimal XAxisPulse
        {
            get { return this.xAxispulse; }
            set { this.xAxispulse = value; }
        }

        /// <summary>
        /// indicates the pulse of the trend y axis
        /// </summary>
        public decimal YAxisPulse
        {
            get { return this.yAxispulse; }
            set { this.yAxispulse = value; }
        }

        public string InfoText
        {
            get { return this.infoText; }
            set { this.infoText = value; }
        }

        #endregion

        #region xyCurve Tag Type Filter

        /// <summary>
        /// Protected so that derived sources reach the same cached instance.
        /// </summary>
        protected static IUserInputConstraints PulseConstraints
        {
            get
            {
                if (pulseConstraints == null)
                {
                    // Limits pulses to decimal values from 0.1 to 3600 with one decimal place; for
                    // example 2.5 falls inside that range, while 0.05 lies below the minimum.
                    pulseConstraints = new PulseUserInputConstraints(typeof(Decimal), (Decimal)0.1, (Decimal)3600, 1);
                }

                return pulseConstraints;
            }
        }

        #endregion

        #region HmiObject members

        /// <summary>
        /// Compares the property name by exact, case-sensitive string equality. "XAxisPulse" and
        /// "YAxisPulse" both get the shared pulse constraints. Any other name, including null, gets
        /// null.
        /// </summary>
        public virtual IUserInputConstraints DoGetUserInputConstraints(string propertyName)
        {
            IUserInputConstraints result = null;

            if (propertyName == "XAxisPulse" || propertyName == "YAxisPulse")
            {
                result = PulseConstraints;
            }

            return result;
        }

        #endregion
    }
}
