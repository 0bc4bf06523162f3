/*
 * Presents the communication role's numeric OMS communication mode as the OmsCommunicationMode
 * enum. Reads and writes go straight through to the role, with no copy kept.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic
{
    /// <summary>
    /// This class exposes the OMS communication mode of a CPU
    /// </summary>
    internal class OmsCommunicationInfo : IOmsCommunicationInfo
    {
        #region Private Members

        private readonly IOMSCommunicationRole m_CommunicationRole;

        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of <see cref="OmsCommunicationInfo"/>.
        /// </summary>
        internal OmsCommunicationInfo(IOMSCommunicationRole communicationRole)
        {
            m_CommunicationRole = communicationRole;
        }

        #endregion

        #region IOmsCommunicationInfo Members

        /// <summary>
        /// Both directions are plain casts. A stored number with no matching enum member comes back
        /// as that number, and any enum value is written as its uint value.
        /// </summary>
        OmsCommunicationMode IOmsCommunicationInfo.Mode
        {
            get
            {
                return (OmsCommunicationMode)m_CommunicationRole.OmsCommunicationMode;
            }
            set
            {
                m_CommunicationRole.OmsCommunicationMode = (uint)value;
            }
        }
        #endregion
    }
}
