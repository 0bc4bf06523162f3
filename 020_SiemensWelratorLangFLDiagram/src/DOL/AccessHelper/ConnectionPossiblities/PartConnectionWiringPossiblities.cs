/*
 * Answers the wiring state and wiring kind of one part connection by delegating to a
 * DeterminePartConnectionWiringState and a DeterminePartConnectionWiringKind bound to that
 * connection. Each helper is created on first use and then kept. Neither result is stored, so
 * every property read computes it again.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionPossiblities
{
    /// <summary>
    /// Class for getting the possibilites in context of wiring the parts
    /// </summary>
    internal class PartConnectionWiringPossiblities : IFLDPartConnectionWiringPossiblities
    {
        #region Attributes

        private IFLDPartConnection m_PartConnection;
        private DeterminePartConnectionWiringState m_DeterminePartConnectionWiringState;
        private DeterminePartConnectionWiringKind m_DeterminePartConnectionWiringKind;

        #endregion Attributes

        #region Constructors

        public PartConnectionWiringPossiblities(IFLDPartConnection partConnection)
        {
            // Rejecting null here guarantees that both helpers are built on a non-null connection.
            if (partConnection == null)
            {
                throw new ArgumentNullException(nameof(partConnection));
            }

            m_PartConnection = partConnection;
        }

        #endregion Constructors

        #region IFLDPartConnectionWiringPossiblities Member

        /// <inheritdoc />
        public PartConnectionWiringState ConnectionWiringState
        {
            get
            {
                if (m_DeterminePartConnectionWiringState == null)
                    m_DeterminePartConnectionWiringState = new DeterminePartConnectionWiringState(m_PartConnection);
                return m_DeterminePartConnectionWiringState.GetConnectionWiringState();
            }
        }

        /// <inheritdoc />
        public PartConnectionWiringKind ConnectionWiringKind
        {
            get
            {
                if (m_DeterminePartConnectionWiringKind == null)
                    m_DeterminePartConnectionWiringKind = new DeterminePartConnectionWiringKind(m_PartConnection);
                // The kind helper itself reads a wiring state through the connection's access
                // helper, so one read of this property also evaluates a state.
                return m_DeterminePartConnectionWiringKind.GetConnectionWiringKind();
            }
        }

        #endregion IFLDPartConnectionWiringPossiblities Member
    }
}
