/*
 * Collects the data of one wire: its uid, whether it is a power line, and its connections. Each
 * connection method asks the factory to build one kind of connection and appends it to the list in
 * call order. The kinds are to a call part parameter, a text LAD call part, a part pin, a
 * reference, or by name. Every setter returns true. The same object serves as write side and read
 * side through Exchange and Access, and Purge releases the connection list.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.LadContent.LadContentInterface.OmsDataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.InputModel.ExchangeImpl
{
    /// <summary>
    /// exchange data assigner
    /// </summary>
    internal class WireLibraryElementCallConverter : IWireLibraryElementCallData, 
                                                     IPurgeDataTextLad, 
                                                     IExchangeWireLibraryElementCallConverter,
                                                     IFldElement<IExchangeWireLibraryElementCallConverter, IWireLibraryElementCallData>
    {
        #region Dependency

        /// <summary>
        /// Used only to build connection objects and never replaced after construction.
        /// </summary>
        private readonly ILibraryElementCallConverterFactory m_LibraryElementCallConverterFactory;
      
        #endregion

        #region assigned data

        /// <summary>
        /// Stays 0 until AddUid is called, and a later call overwrites it.
        /// </summary>
        private int m_Uid;
        private bool m_IsPowerLine;
        /// <summary>
        /// Keeps connections in the order they were added, which is the order they are read back
        /// later.
        /// </summary>
        private IList<IConnectionBaseData> m_Connections = new List<IConnectionBaseData>();

        #endregion

        public WireLibraryElementCallConverter(ILibraryElementCallConverterFactory libraryElementCallConverterFactory)
        {
            m_LibraryElementCallConverterFactory = libraryElementCallConverterFactory ?? throw new ArgumentNullException(nameof(libraryElementCallConverterFactory));
        }

        #region IWireLibraryElementCall

        int IWireLibraryElementCallData.Uid => m_Uid;

        bool IWireLibraryElementCallData.IsPowerLine => m_IsPowerLine;

        /// <summary>
        /// Returns the field's list itself, so it is null after Purge.
        /// </summary>
        IList<IConnectionBaseData> IWireLibraryElementCallData.Connections => m_Connections;

        IExchangeWireLibraryElementCallConverter IFldElement<IExchangeWireLibraryElementCallConverter, IWireLibraryElementCallData>.Exchange => this;

        IWireLibraryElementCallData IFldElement<IExchangeWireLibraryElementCallConverter, IWireLibraryElementCallData>.Access => this;

        #endregion

        #region IExchangeWireLibraryElementCallConverter

        /// <summary>
        /// The values are not checked here: the factory builds the connection and the wire only
        /// appends it.
        /// </summary>
        public bool AddConnectionToCallPartParameter(string pinName,
                                                     int partUid, 
                                                     int commentId)
        {
            var con = m_LibraryElementCallConverterFactory.CreateCallPartParameterConnection(pinName,
                                                                                             partUid,
                                                                                             commentId);
            // The factory result is cast to IConnectionBaseData, so it must implement that
            // interface or this line throws InvalidCastException.
            m_Connections.Add((IConnectionBaseData)con);
            return true;
        }

        /// <summary>
        /// Duplicate connections are not filtered; calling this twice with the same arguments adds
        /// two entries.
        /// </summary>
        public bool AddConnection(ParameterKind kind, ParameterDirection direction, int partUId)
        {
            var con = m_LibraryElementCallConverterFactory.CreateTextLadCallPartConnection(kind, direction,partUId);
            m_Connections.Add((IConnectionBaseData)con);
            return true;
        }

        public bool AddConnectionToPart(string pinName, int partUid, int commentId)
        {
            var con = m_LibraryElementCallConverterFactory.CreatePartConnection(pinName, partUid, commentId);
            m_Connections.Add((IConnectionBaseData)con);
            return true;
        }

        public bool AddConnectionToReference(int referenceUid)
        {
            var con = m_LibraryElementCallConverterFactory.CreateReferenceConnection(referenceUid);
            // Added without a cast, so this factory method's return type already converts to the
            // list's element type.
            m_Connections.Add(con);
            return true;
        }

        /// <summary>
        /// Builds a connection identified by a name, a direction and a part uid.
        /// </summary>
        public bool AddNameConnection(string name, ParameterDirection direction, int partUId)
        {
            var con = m_LibraryElementCallConverterFactory.CreateNameConnection(name, direction,partUId);
            m_Connections.Add((IConnectionBaseData)con);
            return true;
        }

        public bool AddIsPowerLine(bool isPowerLine)
        {
            m_IsPowerLine = isPowerLine;
            return true;
        }

        public bool AddUid(int uId)
        {
            m_Uid = uId;
            return true;
        }

       

        #endregion

        #region IPurgeDataTextLad

        public bool Purge()
        {
            // Releases only the connections, so the uid and the power line flag stay readable. Any
            // Add connection call after this would hit a null list.
            m_Connections = null;
            return true;
        }
        #endregion
    }
}
