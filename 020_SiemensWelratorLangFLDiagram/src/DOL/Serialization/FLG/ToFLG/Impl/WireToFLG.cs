/*
 * Buffers a wire written in the current format and replays it onto an FLG exchange wire. The Add
 * methods record the UId, the powerline flag, the connections and the view info in a
 * WireDataCurrent and return true. UpdateAndFlushData then sends only the values that were set, in
 * a fixed order: UId, powerline flag, each connection as the buffer enumerates them, then view
 * info. Connections are dispatched by their concrete type to the matching FLG call.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ToFLG.Impl
{
  internal class WireToFLG : IExchangeWireCurrent
  {
    private NetToFLG m_NetToEOM;
    private IExchangeWireForFLG m_ExchangeWire;
    /// <summary>
    /// Buffer filled by the Add methods and read only by UpdateAndFlushData; nullable members mark
    /// values that were never supplied.
    /// </summary>
    private WireDataCurrent m_WireData = new WireDataCurrent();

    public WireToFLG(NetToFLG netToFLG, IExchangeWireForFLG exchangeWire)
    {
      if (netToFLG == null)
        throw new ArgumentNullException(nameof (netToFLG));
      if (exchangeWire == null)
        throw new ArgumentNullException(nameof (exchangeWire));
      this.m_NetToEOM = netToFLG;
      this.m_ExchangeWire = exchangeWire;
    }

    public bool AddUId(int uId)
    {
      this.m_WireData.UId = new int?(uId);
      return true;
    }

    public bool AddIsPowerline(bool isPowerline)
    {
      this.m_WireData.IsPowerline = new bool?(isPowerline);
      return true;
    }

    /// <summary>
    /// Each call appends another connection entry and nothing is deduplicated, so connecting the
    /// same reference twice flushes two connections.
    /// </summary>
    public bool AddConnectionToReference(int referenceUId)
    {
      this.m_WireData.Connections.Add((IBaseConnectionCurrent) new ConnectionToReferenceDataCurrent()
      {
        ReferenceUId = referenceUId
      });
      return true;
    }

    /// <summary>
    /// The comment id is always stored with a value here, so the 0 fallback used on flush is not
    /// reached for entries added through this method.
    /// </summary>
    public bool AddConnectionToPart(
      string pinName,
      int partUId,
      int commentId,
      string commentString = null)
    {
      this.m_WireData.Connections.Add((IBaseConnectionCurrent) new ConnectionToPartDataCurrent()
      {
        ConnectionName = pinName,
        PartUId = new int?(partUId),
        CommentId = new int?(commentId),
        CommentString = commentString
      });
      return true;
    }

    public bool AddConnectionToCallPartParameter(
      string pinName,
      int partUId,
      int commentId,
      string commentString = null)
    {
      this.m_WireData.Connections.Add((IBaseConnectionCurrent) new ConnectionToCallPartParameterDataCurrent()
      {
        ConnectionName = pinName,
        PartUId = new int?(partUId),
        CommentId = new int?(commentId),
        CommentString = commentString
      });
      return true;
    }

    /// <summary>
    /// Each call replaces the whole view info, so only the last one is flushed.
    /// </summary>
    public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
    {
      this.m_WireData.ViewInfo = new ViewInfoDataCurrent()
      {
        Start = start,
        Heigth = heigth,
        Width = width,
        XPos = xpos,
        YPos = ypos
      };
      return true;
    }

    public bool AddLayer(ElementLayer layer)
    {
      this.m_WireData.Layer = new ElementLayer?(layer);
      return true;
    }

    public bool UpdateAndFlushData()
    {
      // An unset UId or powerline flag is left out rather than sent as a default value.
      if (this.m_WireData.UId.HasValue)
        this.m_ExchangeWire.AddUId(this.m_WireData.UId.Value);
      if (this.m_WireData.IsPowerline.HasValue)
        this.m_ExchangeWire.AddIsPowerline(this.m_WireData.IsPowerline.Value);
      if (this.m_WireData.Connections != null)
      {
        foreach (IBaseConnectionCurrent connection in this.m_WireData.Connections)
        {
          // The call-part-parameter test comes first; if that type derives from
          // ConnectionToPartDataCurrent, putting the plain part test first would send parameter
          // connections as ordinary part connections.
          if (connection is ConnectionToCallPartParameterDataCurrent)
          {
            ConnectionToCallPartParameterDataCurrent data = (ConnectionToCallPartParameterDataCurrent) connection;
            // PartUId.Value throws InvalidOperationException if the part id is unset; entries
            // created by AddConnectionToCallPartParameter always have one. A missing comment id is
            // sent as 0.
            this.m_ExchangeWire.AddConnectionToCallPartParameter(data.ConnectionName, data.PartUId.Value, data.CommentId.HasValue ? data.CommentId.Value : 0, data.CommentString);
          }
          else if (connection is ConnectionToPartDataCurrent)
          {
            ConnectionToPartDataCurrent dataCurrent = (ConnectionToPartDataCurrent) connection;
            this.m_ExchangeWire.AddConnectionToPart(dataCurrent.ConnectionName, dataCurrent.PartUId.Value, dataCurrent.CommentId.HasValue ? dataCurrent.CommentId.Value : 0, dataCurrent.CommentString);
          }
          else
            this.m_ExchangeWire.AddConnectionToReference(((ConnectionToReferenceDataCurrent) connection).ReferenceUId);
        }
      }
      // View info is sent only if AddViewInfo was called, with its five values in the same order
      // as they were added.
      if (this.m_WireData.ViewInfo != null)
        this.m_ExchangeWire.AddViewInfo(this.m_WireData.ViewInfo.Start, this.m_WireData.ViewInfo.Heigth, this.m_WireData.ViewInfo.Width, this.m_WireData.ViewInfo.XPos, this.m_WireData.ViewInfo.YPos);
      return true;
    }
  }
}
