#region Using directives
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Common;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.ObjectModel.ContactsAndCoils;
using Siemens.Welrator.Lang.FLDiagram.DOL.ObjectModel.Connections;
#endregion
namespace Siemens.Welrator.Lang.FLDiagram.DOL.ClientData
{
    /// <summary>Implements client data for connection objects</summary>
    public class ConnectionClientData : IFLDConnectionClientData, PlusGenerator.ICalcNetworkData, PlusGenerator.IPlusGeneratorConnectionData
    {
        #region Fields
        /// <summary>The part connection</summary>
        private IFLDPartConnection m_Connection;
        /// <summary>
        /// Set and cleared by the network calculation to mark this connection as processed; starts
        /// false.
        /// </summary>
        private bool m_Determined;
        /// <summary>
        /// Working flags for code generation only; they hold no meaning outside a generator run and
        /// are never reset here.
        /// </summary>
        private bool m_Commutative;
        private bool m_Split;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionClientData" /> class
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <exception cref="System.ArgumentNullException">connection</exception>
        internal ConnectionClientData(IFLDPartConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }
            m_Connection = connection;
        }
        #endregion
        #region Public properties only needed in Siemens.Welrator.Lang.FLDiagram.DOL.Client
        /// <summary>
        /// Whether already determined in the virtualLD calculation
        /// </summary>
        bool PlusGenerator.ICalcNetworkData.Determined
        {
            get { return m_Determined; }
            set { m_Determined = value; }
        }

        /// <summary>
        /// Property for virtualLD calculation
        /// </summary>
        bool PlusGenerator.IPlusGeneratorConnectionData.Commutative
        {
            get { return m_Commutative; }
            set { m_Commutative = value; }
        }

        /// <summary>
        /// Property for virtualLD calculation
        /// </summary>
        bool PlusGenerator.IPlusGeneratorConnectionData.Split
        {
            get { return m_Split; }
            set { m_Split = value; }
        }
        #endregion
    }
}
