using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CREFPinNameToPinNumber.Algorithm.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.EOM.FLDEOM.CREFPinNameToPinNumber.Impl
{
  /// <summary>
  /// Represents a current exchange part for call part.
  /// </summary>
  internal class CallPartCREFPinNameToPinNumberCurrent : CallPartBaseCurrent, ICallPartCREFPinNameToPinNumberAlgo
  {
    /// <summary>
    /// Create the compile part ident id data exchange element.
    /// Start with the part base and current language exchange object.
    /// </summary>
    /// <param name="netBase">Network container.</param>
    /// <param name="createCallPartExchangeToDecorate">Function to create the original current compile part object.</param>
    public CallPartCREFPinNameToPinNumberCurrent(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
        : base(netBase, createCallPartExchangeToDecorate)
    {
    }

    /// <summary>
    /// Get the id of the block interface info. This will be null if the pins are based on pin numbers
    /// </summary>
    int? ICallPartCREFPinNameToPinNumberAlgo.BlockInterfaceInfoIdentRefId
    {
      get
      {
        return CallPartData.BlockInterfaceInfoIdentRefId;
      }
    }

    /// <summary>
    /// Gets an enumeration with all call part connections with negation property.
    /// </summary>
    IEnumerable<IConCREFPinNameToPinNumberAlgo> ICallPartCREFPinNameToPinNumberAlgo.NegatedConnections
    {
      get
      {
        foreach (IBaseConnectionCurrent item in PartData.NegatedConnections)
        {
          yield return new ConWrapperCurrent(item);
        }
      }
    }

    /// <summary>
    /// Gets an enumeration with all call part connections with wire break property.
    /// </summary>
    IEnumerable<IConCREFPinNameToPinNumberAlgo> ICallPartCREFPinNameToPinNumberAlgo.InvisibleConnections
    {
      get
      {
        foreach (IBaseConnectionCurrent item in PartData.InvisibleConnections)
        {
          yield return new ConWrapperCurrent(item);
        }
      }
    }

    /// <summary>
    /// Change a connection in a connection list to a numbered connection
    /// </summary>
    /// <param name="pinNumber">Pin number. Will be assigned as name.</param>
    /// <param name="baseCon">The connection that should be renamed.</param>
    /// <param name="cons">The list of connections.</param>
    /// <returns>If the connection exists and is changed</returns>
    private bool ChangeConInList(int pinNumber, ConnectionToPartDataCurrent baseCon, IList<ConnectionToPartDataCurrent> cons)
    {
      // Replaces the entry at the same position rather than renaming it, so the list order is
      // kept. The new entry is always a call-part parameter connection that keeps comment and part
      // uid.
      bool changed = false;

      // Looks the connection up by equality as IndexOf defines it for this type. A connection that
      // is not in the list leaves it unchanged.
      int index = cons.IndexOf(baseCon);
      if (index >= 0)
      {
        changed = true;
        var newCon = new ConnectionToCallPartParameterDataCurrent()
        {
          CommentId = baseCon.CommentId,
          CommentString = baseCon.CommentString,
          ConnectionName = pinNumber.ToString(),
          PartUId = baseCon.PartUId
        };
        cons.RemoveAt(index);
        cons.Insert(index, newCon);
      }
      return changed;
    }

    /// <summary>
    /// Try to find a connection in a connection collection that is a connection to a 
    /// call part and change the connection name to a number.
    /// </summary>
    /// <param name="con">The connection to convert.</param>
    /// <param name="pinNumber">Pin number. Will be assigned as name.</param>
    /// <returns>Always true; a connection that does not exist is logged as an error.</returns>
    public bool ChangeNameConToNumberedCon(IConCREFPinNameToPinNumberAlgo con, int pinNumber)
    {
      // Only wrappers made by this class can be converted. Any other implementation falls through
      // to the error log.
      bool changed = false;
      // Must be a connection to a part.
      if (con is ConWrapperCurrent)
      {
        ConnectionToPartDataCurrent baseCon = (ConnectionToPartDataCurrent)((ConWrapperCurrent)con).Con;

        // The negated list is tried first, and the invisible list only when the connection is not
        // found there. A connection is therefore changed in at most one list per call.
        changed = ChangeConInList(pinNumber, baseCon, PartData.NegatedConnections) || ChangeConInList(pinNumber, baseCon, PartData.InvisibleConnections);
      }
      if (!changed)
      {
        changed = false;

        // A missing connection is only logged against the part. The call still reports success, so
        // the caller goes on with the remaining pins.
        ErrorFeedbackExtension.LogPartError(NetBase.ErrorFeedback, ErrorKind.RequestedConnectionDoesNotExistAtPart, null);
      }
      return true;
    }
  }

  /// <summary>
  /// Internal wrapper for a connection.
  /// </summary>
  class ConWrapperCurrent : IConCREFPinNameToPinNumberAlgo
  {
    /// <summary>
    /// Internal connection object.
    /// </summary>
    private IBaseConnectionCurrent m_Con;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="con">Internal connection object.</param>
    public ConWrapperCurrent(IBaseConnectionCurrent con)
    {
      if (con == null)
      {
        throw new ArgumentNullException("con");
      }
      m_Con = con;
    }

    /// <summary>
    /// Gets the internal connection object.
    /// </summary>
    public IBaseConnectionCurrent Con
    {
      get
      {
        return m_Con;
      }
    }

    /// <summary>
    /// Gets the connection name if this is a connection to a part.
    /// </summary>
    public string ConnectionName
    {
      get
      {
        // Null for connections that do not go to a part. Callers should check IsPartConnection
        // first.
        string name = null;
        if (m_Con is ConnectionToPartDataCurrent)
        {
          name = ((ConnectionToPartDataCurrent)m_Con).ConnectionName;
        }
        return name;
      }
    }

    /// <summary>
    /// Gets if this is a connection to a part.
    /// </summary>
    public bool IsPartConnection
    {
      get
      {
        return m_Con is ConnectionToPartDataCurrent;
      }
    }

    /// <summary>
    /// Gets the part uid if this is a connection to a part.
    /// </summary>
    public int? PartUId
    {
      get
      {
        // Null when the wrapped connection does not go to a part.
        int? partUId = null;
        if (m_Con is ConnectionToPartDataCurrent)
        {
          partUId = ((ConnectionToPartDataCurrent)m_Con).PartUId;
        }
        return partUId;
      }
    }
  }
}
