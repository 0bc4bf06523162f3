/*
 * Gathers one wire's UId, powerline flag, connections, view info and layer through the exchange
 * Add methods, then writes UId, flag and connections to a model wire made by a supplied factory.
 * Create must run before FlushData, which sends each stored connection to the model wire by its
 * kind: call-part parameter, part pin or reference. UpdateData does nothing and reports true, and
 * Purge drops both the collected data and the model wire.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.ToEOM.Impl
{
  using System;
  using System.Diagnostics;
  using Interfaces.ExchangeInterface.Exchange;
  using PlcLanguages.FLGraphicEditor;
  using Serialization.DataContainer.Current;
  using Serialization.Feedback.Interface;
  using Serialization.DataContainer.Current.Connection;
  using Interface;

  [DebuggerDisplay(
    "UId={WireData.UId ?? 0}, Connections={WireData.Connections.Count}, {GetType().FullName}")]
  internal class WireToEOM : Serialization.ExchangeInterface.Current.IExchangeWireCurrent,
    IFlushDataToEOM, IUpdateDataToEOM, IPurgeDataToEOM, ICreateExchangeToDecorateToEOM
  {
    #region Construction and destruction

    /// <summary>
    /// Both arguments are required; the factory is not called until Create.
    /// </summary>
    public WireToEOM(NetToEOM netToEOM, Func<IExchangeWireEOM> createExchangeWire)
    {
      if (netToEOM == null)
      {
        throw new ArgumentNullException("netToEOM");
      }
      if (createExchangeWire == null)
      {
        throw new ArgumentNullException("createExchangeWire");
      }

      m_NetToEOM = netToEOM;
      m_CreateExchangeWire = createExchangeWire;
    }

    #endregion

    #region Interface for wire isert funktions (instead of new keyword using template method)

    #region IExchangeWire interface

    /// <summary>
    /// Scalar Adds overwrite, so the last value given is the one flushed.
    /// </summary>
    public bool AddUId(int uId)
    {
      m_WireData.UId = uId;
      return true;
    }

    public bool AddIsPowerline(bool isPowerline)
    {
      m_WireData.IsPowerline = isPowerline;
      return true;
    }

    /// <summary>
    /// Each connection Add stores one entry of its own kind, which FlushData later uses to pick the
    /// matching model wire call.
    /// </summary>
    public bool AddConnectionToReference(int referenceUId)
    {
      m_WireData.Connections.Add(new ConnectionToReferenceDataCurrent
      {
        ReferenceUId = referenceUId
      });
      return true;
    }

    public bool AddConnectionToPart(string pinName, int partUId, int commentId,
      string commentString = null)
    {
      m_WireData.Connections.Add(new ConnectionToPartDataCurrent
      {
        ConnectionName = pinName,
        PartUId = partUId,
        CommentId = commentId,
        CommentString = commentString
      });
      return true;
    }

    public bool AddConnectionToCallPartParameter(string pinName, int partUId, int commentId,
      string commentString = null)
    {
      m_WireData.Connections.Add(new ConnectionToCallPartParameterDataCurrent
      {
        ConnectionName = pinName,
        PartUId = partUId,
        CommentId = commentId,
        CommentString = commentString
      });
      return true;
    }

    public bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos)
    {
      m_WireData.ViewInfo = new ViewInfoDataCurrent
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
      m_WireData.Layer = layer;
      return true;
    }

    #endregion
    #endregion

    #region Interface for updating functions

    /// <summary>
    /// Nothing to update for a wire; always reports success.
    /// </summary>
    bool IUpdateDataToEOM.UpdateData()
    {
      bool result = true;

      return result;
    }

    bool IFlushDataToEOM.FlushData()
    {
      bool result = true;

      // Logs and flags a missing model wire and stops the flush.
      if (m_ExchangeWire == null)
      {
        ErrorFeedbackExtension
          .LogWireError(m_NetToEOM.Dependency.ErrorFeedback, ErrorKind.WireDoesNotExist, null);
        result = false;
        return result;
      }

      // Results of the model wire's Add calls are combined into the flush result.
      if (m_WireData.UId != null)
        result &= m_ExchangeWire.AddUId(m_WireData.UId.Value);
      if (m_WireData.IsPowerline != null)
        result &= m_ExchangeWire.AddIsPowerline(m_WireData.IsPowerline.Value);
      if (m_WireData.Connections != null)
      {
        foreach (IBaseConnectionCurrent connection in m_WireData.Connections)
        {
          // The call-part parameter test runs first, so such an entry never reaches the plain part
          // branch; any entry matching neither part kind is treated as a reference connection.
          if (connection is ConnectionToCallPartParameterDataCurrent)
          {
            var d = (ConnectionToCallPartParameterDataCurrent) connection;
            // A missing comment id is sent as 0, so CommentId null gives 0 and CommentId 4 gives
            // 4; the part UId must be set.
            result &= m_ExchangeWire.AddConnectionToCallPartParameter(d.ConnectionName,
              d.PartUId.Value, d.CommentId != null ? d.CommentId.Value : 0);
          }
          else if (connection is ConnectionToPartDataCurrent)
          {
            var d = (ConnectionToPartDataCurrent) connection;
            result &= m_ExchangeWire.AddConnectionToPart(d.ConnectionName, d.PartUId.Value,
              d.CommentId != null ? d.CommentId.Value : 0);
          }
          else
            result &= m_ExchangeWire.AddConnectionToReference(
              ((ConnectionToReferenceDataCurrent) connection).ReferenceUId);
        }
      }

      return result;
    }

    /// <summary>
    /// Drops the collected data and the model wire; a later flush logs the missing wire and then
    /// fails.
    /// </summary>
    bool IPurgeDataToEOM.Purge()
    {
      bool result = true;

      m_WireData = null;
      m_ExchangeWire = null;

      return result;
    }

    #endregion

    bool ICreateExchangeToDecorateToEOM.Create()
    {
      bool result = true;

      // Runs the factory on each call, replacing any earlier model wire; always reports true.
      m_ExchangeWire = m_CreateExchangeWire();

      return result;
    }

    private NetToEOM m_NetToEOM;
    private IExchangeWireEOM m_ExchangeWire; //!< Real EOM wire
    private Func<IExchangeWireEOM>
      m_CreateExchangeWire; //!< Function to create the real EOM wire
    /// <summary>
    /// Created with the object so Add calls work at once; Purge sets it to null.
    /// </summary>
    private WireDataCurrent m_WireData = new WireDataCurrent();
  }
}
