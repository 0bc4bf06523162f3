/*
 * Answers wiring questions for one part connection by delegating to two determiners, one for the
 * wiring state and one for the wiring kind. Each determiner is created on first use and then kept.
 * The determiners keep no result, so every property read recomputes from the connection's current
 * wire.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.AccessHelper.ConnectionWiringInfo
{
    /// <summary>
    /// Class which provide part connection wiring informations.
    /// E.g. ConnectedWiringState, ConnectedWiringKind
    /// </summary>
    internal class PartConnectionWiringInfo : IFLDPartConnectionWiringInfo
    {
        private IFLDPartConnection m_PartConnection;

        private DeterminePartConnectedWiringState m_DeterminePartConnectedWiringState;

        private DeterminePartConnectedWiringKind m_DeterminePartConnectedWiringKind;

        public PartConnectionWiringInfo(IFLDPartConnection partConnection)
        {
            // Rejected here because both determiners are later built from this connection on the
            // first property read.
            if (partConnection == null)
            {
                throw new ArgumentNullException("partConnection");
            }

            m_PartConnection = partConnection;
        }

        public PartConnectedWiringState ConnectedWiringState
        {
            get
            {
                // Created once on the first read and reused for all later reads.
                if (m_DeterminePartConnectedWiringState == null)
                {
                    m_DeterminePartConnectedWiringState = new DeterminePartConnectedWiringState(m_PartConnection);
                }

                return m_DeterminePartConnectedWiringState.GetPartConnectedWiringState();
            }
        }

        public PartConnectedWiringKind ConnectedWiringKind
        {
            get
            {
                if (m_DeterminePartConnectedWiringKind == null)
                {
                    m_DeterminePartConnectedWiringKind = new DeterminePartConnectedWiringKind(m_PartConnection);
                }

                // Kind evaluation reads the wiring state again through the connection, so one kind
                // read also computes the state.
                return m_DeterminePartConnectedWiringKind.GetConnectedWiringKind();
            }
        }
    }
}
