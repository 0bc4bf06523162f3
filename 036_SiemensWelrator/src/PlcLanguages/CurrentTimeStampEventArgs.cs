using System;

namespace Siemens.Welrator.PlcLanguages
{
    /// <summary>
    /// Class which allows to express a "dont care" for the time stamp compare behavior
    /// </summary>
    public class CurrentTimeStampEventArgs : EventArgs
    {
        private DateTime? m_CurrentTimeStamp;

        /// <summary>
        /// Constructor
        /// </summary>
        internal CurrentTimeStampEventArgs() 
        {
            // Each new instance starts as "dont care" until a handler sets a time stamp.
            m_CurrentTimeStamp = null;
        }

        /// <summary>
        /// Returns (if set) the newer time stamp
        /// When null a "dont care" is expressed.
        /// </summary>
        public DateTime? CurrentTimeStamp
        {
            get
            {
                return m_CurrentTimeStamp;
            }
            // Handlers may set this back to null to restore "dont care".
            set
            {
                m_CurrentTimeStamp = value;
            }
        }
    }
}
