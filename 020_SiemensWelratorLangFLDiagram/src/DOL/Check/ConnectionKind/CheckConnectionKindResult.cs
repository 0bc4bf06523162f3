using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ConnectionKind
{
    /// <summary>
    /// Result class of the CheckConnectionKind algorithm run.
    /// </summary>
    internal class CheckConnectionKindResult : ICheckConnectionKindResult
    {
        /// <summary>
        /// Both lists are created lazily on first access, so the properties never return null.
        /// </summary>
        IList<IFLDPartConnection> m_InvalidConnections;
        IList<IFLDPartConnection> m_UpdatedConnections;

        public CheckConnectionKindResult()
        {
        }

        /// <summary>
        /// Retrieves whether an error occured during the analysis of the wiring kind
        /// </summary>
        /// <value><u>True</u> if the analysis has failed<br/>
        ///         <u>False</u> otherwise</value>
        public bool Error
        {
            get
            {
                // Error means at least one connection is still unsupported after any fixing.
                return InvalidConnections.Count > 0;
            }
        }

        /// <summary>
        /// Indicates whether any wire has been updated
        /// </summary>
        public bool Updated
        {
            get
            {
                // This is true when a repair made at least one connection supported.
                return UpdatedConnections.Count > 0;
            }
        }

        public IList<IFLDPartConnection> InvalidConnections
        {
            get
            {
                if (m_InvalidConnections == null)
                    m_InvalidConnections = new List<IFLDPartConnection>();
                return m_InvalidConnections;
            }
        }

        public IList<IFLDPartConnection> UpdatedConnections
        {
            get
            {
                if (m_UpdatedConnections == null)
                    m_UpdatedConnections = new List<IFLDPartConnection>();
                return m_UpdatedConnections;
            }
        }
    }
}
