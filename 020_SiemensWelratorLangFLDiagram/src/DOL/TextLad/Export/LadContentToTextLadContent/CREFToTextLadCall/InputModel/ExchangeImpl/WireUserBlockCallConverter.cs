namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.CREFToTextLadCall.InputModel.ExchangeImpl
{
    using DataInterface;
    using ExchangeInterface;
    using Factory;
    using SMT_LADV2;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The wire user block call converter.
    /// </summary>
    internal class WireUserBlockCallConverter : IWireUserBlockCallData, IPurgeDataTextLad, IExchangeWireUserBlockCallConverter,
                                                IFldElement<IExchangeWireUserBlockCallConverter, IWireUserBlockCallData>
    {
        /// <summary>
        /// The m ui d.
        /// </summary>
        private int m_Uid;

        /// <summary>
        /// The m is power line.
        /// </summary>
        private bool m_IsPowerLine;

        /// <summary>
        /// The m connections.
        /// </summary>
        private IList<IConnectionBaseData> m_Connections;

        /// <summary>
        /// This factory creates every connection object stored on the wire; it is set once in the
        /// constructor and never null.
        /// </summary>
        private readonly IUserBlockCallConverterFactory m_UserBlockCallConverterFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="WireUserBlockCallConverter"/> class.
        /// </summary>
        /// <param name="userBlockCallConverterFactory">
        /// The user block call converter factory.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when the method parameter <paramref name="userBlockCallConverterFactory"/> is null.
        /// </exception>
        public WireUserBlockCallConverter(IUserBlockCallConverterFactory userBlockCallConverterFactory)
        {
            // This throws as soon as the object is built, so no Add method needs its own null
            // check on the factory.
            m_UserBlockCallConverterFactory = userBlockCallConverterFactory ??
                                                  throw new ArgumentNullException(nameof(userBlockCallConverterFactory));
            // The list starts empty, so a wire with no connections reports an empty list rather
            // than null.
            m_Connections = new List<IConnectionBaseData>();
        }

        #region Implementation of IWireUserBlockCall

        /// <summary>
        /// Gets the uid.
        /// </summary>
        int IWireUserBlockCallData.Uid => m_Uid;

        /// <summary>
        /// Gets a value indicating whether is power line.
        /// </summary>
        bool IWireUserBlockCallData.IsPowerLine => m_IsPowerLine;

        /// <summary>
        /// Gets the connections.
        /// </summary>
        IList<IConnectionBaseData> IWireUserBlockCallData.Connections => m_Connections;

        /// <summary>
        /// Both views hand back this same object. Writes through the exchange side show up straight
        /// away on the data side.
        /// </summary>
        IExchangeWireUserBlockCallConverter IFldElement<IExchangeWireUserBlockCallConverter, IWireUserBlockCallData>.Exchange => this;

        IWireUserBlockCallData IFldElement<IExchangeWireUserBlockCallConverter, IWireUserBlockCallData>.Access => this;

        #endregion

        #region Implementation of IExchangeWireUserBlockCallConverter

        /// <summary>
        /// The add uid.
        /// </summary>
        /// <param name="uid">
        /// The uid.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool IExchangeWireUserBlockCallConverter.AddUid(int uid)
        {
            // Each call overwrites the last value, so a later AddUid replaces an earlier one. This
            // method always returns true.
            m_Uid = uid;
            return true;
        }

        /// <summary>
        /// The add is power line.
        /// </summary>
        /// <param name="isPowerLine">
        /// The is power line.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool IExchangeWireUserBlockCallConverter.AddIsPowerLine(bool isPowerLine)
        {
            m_IsPowerLine = isPowerLine;
            return true;
        }

        /// <summary>
        /// The add connection to reference.
        /// </summary>
        /// <param name="reference">
        /// The reference.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool IExchangeWireUserBlockCallConverter.AddConnectionToReference(int reference)
        {
            // Connections are appended in call order, and duplicates are kept. Each Add method on
            // this wire always returns true.
            var referenceConnection = m_UserBlockCallConverterFactory.CreateReferenceConnection(reference);
            m_Connections.Add(referenceConnection);
            return true;
        }

        /// <summary>
        /// The add connection to part.
        /// </summary>
        /// <param name="pinName">
        /// The pin name.
        /// </param>
        /// <param name="partUid">
        /// The part uid.
        /// </param>
        /// <param name="commentId">
        /// The comment Id
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool IExchangeWireUserBlockCallConverter.AddConnectionToPart(string pinName, int partUid, int commentId)
        {
            // The cast fails at run time if the factory returns an object that does not implement
            // IConnectionBaseData.
            IConnectionBaseData connection = (IConnectionBaseData)m_UserBlockCallConverterFactory.CreatePartConnection(
                pinName,
                partUid,
                commentId);
            m_Connections.Add(connection);
            return true;
        }

        bool IExchangeWireUserBlockCallConverter.AddConnection(
            ParameterKind kind,
            ParameterDirection direction,
            int partUid)
        {
            IConnectionBaseData connection = (IConnectionBaseData)m_UserBlockCallConverterFactory.CreateConnection(
                kind,
                direction,
                partUid);
            m_Connections.Add(connection);
            return true;
        }

        bool IExchangeWireUserBlockCallConverter.AddConnectionToCallPartParameter(string pinName, int partUid, int commentId)
        {
            IConnectionBaseData connection = (IConnectionBaseData)m_UserBlockCallConverterFactory.CreateCallPartParameterConnection(
                pinName,
                partUid,
                commentId);
            m_Connections.Add(connection);
            return true;
        }

        bool IExchangeWireUserBlockCallConverter.AddNameConnection(
            string name,
            ParameterDirection direction,
            int partUid)
        {
            IConnectionBaseData connection = (IConnectionBaseData)m_UserBlockCallConverterFactory.CreateNameConnection(
                name,
                direction,
                partUid);
            m_Connections.Add(connection);
            return true;
        }

        #endregion

        /// <summary>
        /// The purge.
        /// </summary>
        bool IPurgeDataTextLad.Purge()
        {
            // After Purge, Connections returns null and any further Add call throws
            // NullReferenceException, so Purge must come after the wire's data has been read.
            m_Connections = null;

            return true;
        }
    }
}
