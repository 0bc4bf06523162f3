using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11
{
	/// <summary>
	/// Data container for Wires in the FLD.
	/// </summary>
	internal class WireFromV11 : BaseFromV11, IExchangeWireV11, IUpdateAndFlushData
	{
        /// <summary>
        /// Interface to the database of the current wire.
        /// </summary>
        private IExchangeWireV12 m_ExchangeWire;

        /// <summary>
        /// Database for a basic wire (contains all data to create a basic FLD-wire).
        /// </summary>
        private WireDataV11 m_WireData = new WireDataV11();

        /// <summary>
        /// Initializes a new instance of the <see cref="WireFromV11"/> class.
        /// The constructor takes a exchange wire (interface to the database of a FLD-wire) plus a dependency as parameters.
        /// </summary>
        /// <param name="exchangeWire">exchange wire (interface to the database of a FLD-wire).</param>
        /// <param name="dependency">FLD-IO Dependency.</param>
        /// <exception cref="ArgumentNullException"> thrown, if one of the parameters is zero (exchangeWire == null) </exception>
        public WireFromV11(IExchangeWireV12 exchangeWire, IDependency dependency) : base(dependency)
        {
            // The exchange wire is checked here because all Add calls only buffer values, and it
            // is first used during the flush.
            if (exchangeWire == null)
            {
                throw new ArgumentNullException("exchangeWire");
            }

            m_ExchangeWire = exchangeWire;
        }

        /// <summary>
        /// Adds the uId.
        /// </summary>
        /// <param name="uId">The uId.</param>
        /// <returns></returns>
        public bool AddUId(int uId)
        {
            bool success = true;
            m_WireData.UId = uId;

            return success;
        }

        /// <summary>
        /// Adds the is powerline.
        /// </summary>
        /// <param name="isPowerline">if set to <c>true</c> [is powerline].</param>
        /// <returns></returns>
        public bool AddIsPowerline(bool isPowerline)
        {
            bool success = true;
            m_WireData.IsPowerline = isPowerline;

            return success;
        }

        /// <summary>
        /// Adds the connection to reference.
        /// </summary>
        /// <param name="referenceUId">The reference u id.</param>
        /// <returns></returns>
        public bool AddConnectionToReference(int referenceUId)
        {
            bool success = true;
            // Connections keep the order in which they were added, and the flush hands them on in
            // that same order.
            m_WireData.Connections.Add(new ConnectionToReferenceDataV11()
                                      {
                                          ReferenceUId = referenceUId
                                      });

            return success;
        }

        /// <summary>
        /// Adds the connection to part.
        /// </summary>
        /// <param name="pinName">Name of the pin.</param>
        /// <param name="partUId">The part U id.</param>
        /// <param name="commentId">The comment id.</param>
        /// <param name="commentString">The comment string.</param>
        /// <returns></returns>
        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool success = true;
            // The comment id is always stored with a part connection, because the flush below
            // reads CommentId.Value without a null check.
            m_WireData.Connections.Add(new ConnectionToPartDataV11()
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            });

            return success;
        }

        /// <summary>
        /// Adds the connection to call part parameter.
        /// </summary>
        /// <param name="pinName">Name of the pin.</param>
        /// <param name="partUId">The part U id.</param>
        /// <param name="commentId">The comment id.</param>
        /// <param name="commentString">The comment string.</param>
        /// <returns></returns>
        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool success = true;
            // This entry is a subtype of ConnectionToPartDataV11, so it must be distinguished
            // before the plain part case during the flush.
            m_WireData.Connections.Add(new ConnectionToCallPartParameterDataV11()
            {
                ConnectionName = pinName,
                PartUId = partUId,
                CommentId = commentId,
                CommentString = commentString
            });

            return success;
        }

        /// <summary>
        /// Adds the view info.
        /// </summary>
        /// <param name="start">if set to <c>true</c> [start].</param>
        /// <param name="heigth">The height.</param>
        /// <param name="width">The width.</param>
        /// <param name="xpos">The x pos.</param>
        /// <param name="ypos">The y pos.</param>
        /// <returns></returns>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool success = true;
            m_WireData.ViewInfo = new ViewInfoDataV11()
            {
                Start = start,
                Heigth = heigth,
                Width = width,
                XPos = xpos,
                YPos = ypos
            };

            return success;
        }

        /// <summary>
        /// Adds the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns></returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool success = true;
            m_WireData.Layer = layer;

            return success;
        }

        /// <summary>
        /// Flushes the new data to the database, which can be used to create a graphical wire object in the FLD-document, using FLD-DOM (the FLD-database).
        /// </summary>
        /// <returns>true, if success (no error - otherwise false)</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool success = true;

            // Consistency is checked before any connection is handed on, so the flush below works
            // on checked data.
            m_WireData.CheckConsistency();

            if (m_WireData.Connections != null)
            {
                foreach (IBaseConnectionV11 connection in m_WireData.Connections)
                {
                    // Reference connections are tested first; they carry only the uId of the
                    // referenced element.
                    if (connection is ConnectionToReferenceDataV11)
                    {
                        success &= m_ExchangeWire.AddConnectionToReference(((ConnectionToReferenceDataV11)connection).ReferenceUId);
                    }
                    else if (connection is ConnectionToCallPartParameterDataV11)
                    {
                        ConnectionToCallPartParameterDataV11 callConnection = (ConnectionToCallPartParameterDataV11)connection;
                        // PartUId and CommentId are read with .Value, so both must be set on the
                        // connection when this is reached.
                        success &= m_ExchangeWire.AddConnectionToCallPartParameter(callConnection.ConnectionName, callConnection.PartUId.Value, callConnection.CommentId.Value, callConnection.CommentString);
                    }
                    else
                    {
                        // Every connection that is neither a reference nor a call parameter must
                        // be a ConnectionToPartDataV11 for this cast to succeed.
                        ConnectionToPartDataV11 partConnection = (ConnectionToPartDataV11)connection;
                        success &= m_ExchangeWire.AddConnectionToPart(partConnection.ConnectionName, partConnection.PartUId.Value, partConnection.CommentId.Value, partConnection.CommentString);
                    }
                }
            }

            // The powerline flag is flushed only if AddIsPowerline was called during reading;
            // otherwise it is left unset.
            if (m_WireData.IsPowerline != null)
            {
                success &= m_ExchangeWire.AddIsPowerline(m_WireData.IsPowerline.Value);
            }

            if (m_WireData.Layer != null)
            {
                success &= m_ExchangeWire.AddLayer(m_WireData.Layer.Value);
            }

            if (m_WireData.UId != null)
            {
                success &= m_ExchangeWire.AddUId(m_WireData.UId.Value);
            }

            // The view info goes out last, after the uId, as one call with all five values.
            if (m_WireData.ViewInfo != null)
            {
                var info = m_WireData.ViewInfo;
                success &= m_ExchangeWire.AddViewInfo(info.Start, info.Heigth, info.Width, info.XPos, info.YPos);
            }

            return success;
        }
    }
}
