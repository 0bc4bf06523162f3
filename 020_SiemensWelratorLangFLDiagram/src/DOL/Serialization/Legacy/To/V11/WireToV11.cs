using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11.Dependency;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V11
{
    /// <summary>
    /// Provider for COL provider V12. Converts specific V12 exchange methods into generic V1
    /// COL exchange methods.
    /// </summary>
    internal class WireToV11 : BaseToV11, IExchangeWireV12, IUpdateAndFlushData
    {
        /// <summary>
        /// The V11 reference container.
        /// </summary>
        private IExchangeWireV11 m_ExchangeWire = null;

        /// <summary>
        /// The V12 reference container data.
        /// </summary>
        private WireData m_WireData = new WireData();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="exchangeWire">Exchange Reference of COL V11</param>
        /// <param name="dependency">Implementation of <see cref="IDependency"/> interface.</param>
        public WireToV11(IExchangeWireV11 exchangeWire, IDependency dependency)
            : base(dependency)
        {
            // A V11 wire is required because every buffered connection and property is written
            // into it on flush.
            if (exchangeWire == null)
            {
                throw new ArgumentNullException("exchangeWire");
            }

            m_ExchangeWire = exchangeWire;
        }

        /// <summary>
        /// Implement <see cref="IExchangeWireV12.AddUId" />.
        /// </summary>
        /// <param name="uId">Internal Id of the wire</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddUId(int uId)
        {
            bool result = true;

            m_WireData.UId = uId;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeWireV12.AddIsPowerline" />.
        /// </summary>
        /// <param name="isPowerline">wire is powerline.</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddIsPowerline(bool isPowerline)
        {
            bool result = true;

            m_WireData.IsPowerline = isPowerline;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeWireV12.AddConnectionToReference" />.
        /// </summary>
        /// <param name="referenceUId">internal id of the reference</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddConnectionToReference(int referenceUId)
        {
            bool result = true;

            // Connections keep the order they were added in, and duplicates are stored and written
            // again.
            m_WireData.Connections.Add(new ConnectionToReferenceDataV12() { ReferenceUId = referenceUId });

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeWireV12.AddConnectionToPart" />.
        /// </summary>
        /// <param name="pinName">pin name of the part</param>
        /// <param name="partUId">internal id of the part contains the pin</param>
        /// <param name="commentId">uId of network comment.</param>
        /// <param name="commentString">comment of network comment.</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool result = true;

            // A comment string of null is passed on to V11 unchanged.
            m_WireData.Connections.Add(new ConnectionToPartDataV12() { ConnectionName = pinName, PartUId = partUId, CommentId = commentId, CommentString = commentString });

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeWireV12.AddConnectionToCallPartParameter" />.
        /// </summary>
        /// <param name="pinName">pin name of the call part parameter</param>
        /// <param name="partUId">internal id of the call part contains the pin</param>
        /// <param name="commentId">uId of network comment.</param>
        /// <param name="commentString">comment of network comment.</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null)
        {
            bool result = true;

            m_WireData.Connections.Add(new ConnectionToCallPartParameterDataV12() { ConnectionName = pinName, PartUId = partUId, CommentId = commentId, CommentString = commentString });

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeWireV12.AddViewInfo" />.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="heigth"></param>
        /// <param name="width"></param>
        /// <param name="xpos"></param>
        /// <param name="ypos"></param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
        {
            bool result = true;

            m_WireData.ViewInfo = new ViewInfoDataV12() { Start = start, Heigth = heigth, Width = width, XPos = xpos, YPos = ypos };

            return result;
        }

        /// <summary>
        /// Implement <see cref="IExchangeWireV12.AddLayer" />.
        /// </summary>
        /// <param name="layer">layer of the wire</param>
        /// <returns>True means succesfully and false vice versa</returns>
        public bool AddLayer(ElementLayer layer)
        {
            bool result = true;

            m_WireData.Layer = layer;

            return result;
        }

        /// <summary>
        /// Implement <see cref="IUpdateAndFlushData.UpdateAndFlushData" />.
        /// </summary>
        /// <returns>True means succesfully and false vice versa</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool result = true;

            // Must run before the connection loop because that loop casts nullable PartUId and
            // CommentId values to int.
            m_WireData.CheckConsistency();

            if (m_WireData.Connections != null)
            {
                foreach (IBaseConnectionV12 connection in m_WireData.Connections)
                {
                    // The call-part parameter check must come before the plain part check: if the
                    // parameter type derives from ConnectionToPartDataV12, it would otherwise be
                    // sent as a plain part pin.
                    if (connection is ConnectionToReferenceDataV12)
                    {
                        ConnectionToReferenceDataV12 referenceConnection = (ConnectionToReferenceDataV12)connection;
                        result &= m_ExchangeWire.AddConnectionToReference(referenceConnection.ReferenceUId);
                    }
                    else if (connection is ConnectionToCallPartParameterDataV12)
                    {
                        ConnectionToCallPartParameterDataV12 callPartParameterConnection = (ConnectionToCallPartParameterDataV12)connection;
                        // The explicit casts to int throw if PartUId or CommentId is null.
                        result &= m_ExchangeWire.AddConnectionToCallPartParameter(callPartParameterConnection.ConnectionName, (int)callPartParameterConnection.PartUId, (int)callPartParameterConnection.CommentId,
                            callPartParameterConnection.CommentString);
                    }
                    else if (connection is ConnectionToPartDataV12)
                    {
                        ConnectionToPartDataV12 partConnection = (ConnectionToPartDataV12)connection;
                        result &= m_ExchangeWire.AddConnectionToPart(partConnection.ConnectionName, (int)partConnection.PartUId, (int)partConnection.CommentId, partConnection.CommentString);
                    }
                    else
                    {
                        //Unknown connection Type
                        result = false;
                        // An unknown connection kind makes the result false, is logged as an
                        // internal error, and the loop moves on to the next connection.
                        this.Dependency.ErrorFeedback.LogPartError(ErrorKind.InternalColError, ErrorFeedbackExtension.GetNewExtendedErrorInfo(xMLAttribute: "ConnectionType"));
                    }
                }
            }

            if (m_WireData.IsPowerline != null)
            {
                result &= m_ExchangeWire.AddIsPowerline((bool)m_WireData.IsPowerline);
            }

            if (m_WireData.Layer != null)
            {
                result &= m_ExchangeWire.AddLayer((ElementLayer)m_WireData.Layer);
            }

            if (m_WireData.UId != null)
            {
                result &= m_ExchangeWire.AddUId((int)m_WireData.UId);
            }

            if (m_WireData.ViewInfo != null)
            {
                ViewInfoDataV12 viewInfo = m_WireData.ViewInfo;
                result &= m_ExchangeWire.AddViewInfo(viewInfo.Start, viewInfo.Heigth, viewInfo.Width, viewInfo.XPos, viewInfo.YPos);
            }

            return result;
        }
    }
}
