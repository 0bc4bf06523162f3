namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper
{
    using System;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionPossiblities;
    using Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionWiringInfo;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using PinNames = Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;

    /// <summary>
    /// Partc Connection Access Helper contains a number of methods to determine information and possibilities
    /// about a part connection within the part which the connection belongs to.
    /// The Access Helper is created on a specific IFLDPartConnection and can be not re-bind to another one.
    /// </summary>
    internal class PartConnectionAccessHelper : IFLDPartConnectionAccessHelper
    {
        #region field memebers
        private IFLDPartConnection m_PartConnection;

        private IFLDPartConnectionWiringPossiblities m_ConnectionWiringPossiblities;

        private IFLDPartConnectionWiringInfo m_ConnectionWiringInfo;
        #endregion

        #region  constructor
        /// <summary>
        /// Initializes a new instance of the PartConnectionAccessHelper class.
        /// </summary>
        /// <param name="partConnection">
        /// the part connection object for which the Access helper check the possibilities
        /// </param>
        public PartConnectionAccessHelper(IFLDPartConnection partConnection)
        {
            if (partConnection == null)
            {
                throw new ArgumentNullException("partConnection");
            }

            // The helper stays bound to this connection for its whole life; both sub-helpers below
            // are built lazily from it on first access and then reused.
            m_PartConnection = partConnection;
        }
        #endregion
        #region public properties
        /// <summary>
        /// Gets all possibilities to wire a part connection (to an exisiting part connection
        /// or to an exisiting wire).
        /// </summary>
        public IFLDPartConnectionWiringPossiblities ConnectionWiringPossiblities
        {
            get 
            {
                // Created on first use and cached, so repeated reads return the same instance; the
                // lazy check is not synchronized across threads.
                if (m_ConnectionWiringPossiblities == null)
                {
                    m_ConnectionWiringPossiblities = new PartConnectionWiringPossiblities(m_PartConnection);
                }

                return m_ConnectionWiringPossiblities; 
            }
        }

        /// <summary>
        /// Gets all informations about the wiring from the current part connection 
        /// e.g. ConnectedWiringState, ConnectedWiringKind.
        /// </summary>
        public IFLDPartConnectionWiringInfo ConnectionWiringInfo
        {
            get 
            {
                // Cached like the possibilities object; the wiring info itself recomputes state
                // and kind on every read, so caching it never yields stale results.
                if (m_ConnectionWiringInfo == null)
                {
                    m_ConnectionWiringInfo = new PartConnectionWiringInfo(m_PartConnection);
                }

                return m_ConnectionWiringInfo; 
            }
        }
        #endregion
    }
}
