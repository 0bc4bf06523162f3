/*
 * Adapts the V14 wire interface onto a V12 exchange wire by buffering into a WireDataV14 and
 * forwarding on flush. The scalar setters overwrite, while the three connection setters append
 * typed connection objects to one list, keeping their order. UpdateAndFlushData validates the
 * container and sends each connection to the matching V12 method, logging an error for a
 * connection of any other type. It then forwards the powerline flag, layer, UId and view info.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Impl
{
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using DataContainer = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using ExchangeInterface = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using FLGraphicEditor = Siemens.Welrator.PlcLanguages.FLGraphicEditor;

using Serialization = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using SerializationV14 = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;


internal class WireToV12 : BaseToV12, SerializationV14.IExchangeWireV14, IUpdateAndFlushData
{
    Serialization.IExchangeWireV12 m_ExchangeWire;
    /// <summary>
    /// Single buffer for the wire; Connections is the only member that grows, and the other members
    /// hold the last value set.
    /// </summary>
    DataContainer.WireDataV14 m_WireData = new DataContainer.WireDataV14();

    public WireToV12(Serialization.IExchangeWireV12 exchangeWire, Dependency.IDependencyV12 dependency) : base(dependency)
    {
        if (exchangeWire == null) throw new ArgumentNullException("exchangeWire");
        m_ExchangeWire = exchangeWire;
    }

    #region --- IExchangeWireV12 ---

    public bool AddUId(int uId)
    {
        var success = true;
        m_WireData.UId = uId;
        return success;
    }

    public bool AddIsPowerline(bool isPowerline)
    {
        var success = true;
        m_WireData.IsPowerline = isPowerline;
        return success;
    }

    /// <summary>
    /// Reference connections carry only the referenced UId; no pin name or comment is stored for
    /// them.
    /// </summary>
    public bool AddConnectionToReference(int referenceUId)
    {
        var success = true;
        m_WireData.Connections.Add(new DataContainer.Connection.ConnectionToReferenceDataV14() { ReferenceUId = referenceUId });
        return success;
    }

    /// <summary>
    /// commentString defaults to null, and a null comment string is stored and later forwarded
    /// unchanged.
    /// </summary>
    public bool AddConnectionToPart(string pinName, int partUId, int commentId, string commentString = null)
    {
        var success = true;
        m_WireData.Connections.Add(new DataContainer.Connection.ConnectionToPartDataV14() { ConnectionName = pinName, PartUId = partUId, CommentId = commentId, CommentString = commentString });
        return success;
    }

    public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId, string commentString = null)
    {
        var success = true;
        m_WireData.Connections.Add(new DataContainer.Connection.ConnectionToCallPartParameterDataV14() { ConnectionName = pinName, PartUId = partUId, CommentId = commentId, CommentString = commentString });
        return success;
    }

    /// <summary>
    /// Replaces any earlier view info with a new container; nothing is merged.
    /// </summary>
    public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
    {
        var success = true;
        m_WireData.ViewInfo = new DataContainer.ViewInfoDataV14() { Start = start, Heigth = heigth, Width = width, XPos = xpos, YPos = ypos };
        return success;
    }

    public bool AddLayer(FLGraphicEditor.ElementLayer layer)
    {
        var success = true;
        m_WireData.Layer = layer;
        return success;
    }

    #endregion


    #region --- IUpdateAndFlushData ---

    bool IUpdateAndFlushData.UpdateAndFlushData()
    {
        var success = true;

        m_WireData.CheckConsistency();

        // Connections are forwarded in the order they were added, before any of the wire's own
        // values.
        if (m_WireData.Connections != null)
        {
            foreach (var connection in m_WireData.Connections)
            {
                // Type tests run in the order reference, call-part parameter, part; a connection
                // matching more than one is sent by the first test that matches.
                if (connection is DataContainer.Connection.ConnectionToReferenceDataV14)
                {
                    var connectionData = (DataContainer.Connection.ConnectionToReferenceDataV14)connection;
                    success &= m_ExchangeWire.AddConnectionToReference(connectionData.ReferenceUId);
                }
                else if (connection is DataContainer.Connection.ConnectionToCallPartParameterDataV14)
                {
                    var connectionData = (DataContainer.Connection.ConnectionToCallPartParameterDataV14)connection;
                    success &= m_ExchangeWire.AddConnectionToCallPartParameter(connectionData.ConnectionName, connectionData.PartUId.Value, connectionData.CommentId.Value, connectionData.CommentString);
                }
                else if (connection is DataContainer.Connection.ConnectionToPartDataV14)
                {
                    var connectionData = (DataContainer.Connection.ConnectionToPartDataV14)connection;
                    success &= m_ExchangeWire.AddConnectionToPart(connectionData.ConnectionName, connectionData.PartUId.Value, connectionData.CommentId.Value, connectionData.CommentString);
                }
                else
                {
                    // An unknown connection type makes the result false and is logged as
                    // UnsupportedValue with the field name ConnectionType, but the loop goes on
                    // with the remaining connections.
                    success = false;
                    Dependency.ErrorFeedback.LogPartError(ErrorKind.UnsupportedValue, ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, null, null, null, null, null, null, "ConnectionType", null, null, null, null, null));
                }
            }
        }

        // Each remaining value is forwarded only if set, and every forward is tried even after a
        // failure because &= does not short-circuit.
        if (m_WireData.IsPowerline.HasValue)
        {
            success &= m_ExchangeWire.AddIsPowerline(m_WireData.IsPowerline.Value);
        }

        if (m_WireData.Layer.HasValue)
        {
            success &= m_ExchangeWire.AddLayer(m_WireData.Layer.Value);
        }

        if (m_WireData.UId.HasValue)
        {
            success &= m_ExchangeWire.AddUId(m_WireData.UId.Value);
        }

        if (m_WireData.ViewInfo != null)
        {
            var viewInfoData = m_WireData.ViewInfo;
            success &= m_ExchangeWire.AddViewInfo(viewInfoData.Start, viewInfoData.Heigth, viewInfoData.Width, viewInfoData.XPos, viewInfoData.YPos);
        }

        return success;
    }

    #endregion


}

}
