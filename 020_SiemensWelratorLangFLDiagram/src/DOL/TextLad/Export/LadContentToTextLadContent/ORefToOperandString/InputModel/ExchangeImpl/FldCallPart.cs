/*
 * Collects a call part's data as it is pushed in through the exchange interface, and lets the same
 * object be read through the call part data interface. Each Add method stores its value either in
 * a private data container or in one of the two pin lists. The display name and block interface id
 * getters read through to that container. The reference methods ask the services' factory for a
 * new reference element, keep its read view here, link its exchange view into the container, and
 * return that exchange view for the caller to fill. Empty names are logged as unexpected values
 * and refused with false.
 */
using System;
using System.Collections.Generic;

using DO = Siemens.Welrator.Lang.FLDiagram.DOL;
using DOSer = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization;
using cnsInput = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl
{
  internal class FldCallPart : FldPart,
                               DOSer.ExchangeInterface.Current.IExchangeCallPartCurrent,
                               cnsInput.DataInterface.ICallPartData,
                               cnsInput.ExchangeImpl.Factory.IFldElement<DOSer.ExchangeInterface.Current.IExchangeCallPartCurrent, cnsInput.DataInterface.ICallPartData>
  {
    /// <summary>
    /// Both explicit members return this, so the factory hands out one object that is written
    /// through the exchange view and read through the data view.
    /// </summary>
    cnsInput.DataInterface.ICallPartData cnsInput.ExchangeImpl.Factory.IFldElement<DOSer.ExchangeInterface.Current.IExchangeCallPartCurrent, cnsInput.DataInterface.ICallPartData>.Access => this;
    DOSer.ExchangeInterface.Current.IExchangeCallPartCurrent cnsInput.ExchangeImpl.Factory.IFldElement<DOSer.ExchangeInterface.Current.IExchangeCallPartCurrent, cnsInput.DataInterface.ICallPartData>.Exchange => this;
    /// <summary>
    /// Backing store for the scalar values and for the exchange side of both references.
    /// BlockInterfaceInfoIdentRefId and DisplayName read from it and stay null until their Add
    /// method runs.
    /// </summary>
    private DOSer.DataContainer.Current.CallPartDataCurrent m_CallPartData = new DOSer.DataContainer.Current.CallPartDataCurrent();
    public cnsInput.DataInterface.IReferenceData CalleeReferenceData { get; private set; }
    public cnsInput.DataInterface.IReferenceData InstanceReferenceData { get; private set; }
    /// <summary>
    /// Pins are only ever appended, so a name added twice appears twice.
    /// </summary>
    public IList<cnsInput.DataInterface.IPinData> NegatedParameterConnections { get; } = new List<cnsInput.DataInterface.IPinData>();
    public IList<cnsInput.DataInterface.IPinData> InvisibleParameterConnections { get; } = new List<cnsInput.DataInterface.IPinData>();

    public int? BlockInterfaceInfoIdentRefId => this.m_CallPartData.BlockInterfaceInfoIdentRefId;
    public string DisplayName => this.m_CallPartData.DisplayName;

    #region constructor
    public FldCallPart(cnsInput.ExchangeImpl.Factory.IFldElementServices services) : base(services)
    {
    }
    #endregion

    #region IExchangeCallPartCurrent
    /// <summary>
    /// Always succeeds, and a second call overwrites the earlier id.
    /// </summary>
    public bool AddBlockInterfaceInfoIdentRefId(int refId)
    {
      this.m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
      return true;
    }

    /// <summary>
    /// Calling again replaces both the stored read view and the container link with a fresh
    /// reference, so only the last callee reference is kept.
    /// </summary>
    public DOSer.ExchangeInterface.Current.IExchangeReferenceCurrent AddCalleeReference()
    {
      var calleeRef = this.Services.Factory.CreateReference();
      var calleeRefExchange = calleeRef.Exchange;
      this.CalleeReferenceData = calleeRef.Access;
      this.m_CallPartData.CodeBlockReference = calleeRefExchange;
      return calleeRefExchange;
    }

    public DOSer.ExchangeInterface.Current.IExchangeReferenceCurrent AddInstanceReference()
    {
      var instanceRef = this.Services.Factory.CreateReference();
      var instanceDataExchange = instanceRef.Exchange;
      this.InstanceReferenceData = instanceRef.Access;
      this.m_CallPartData.DataBlockReference = instanceDataExchange;
      return instanceDataExchange;
    }

    public bool AddNegationForParameterConnection(string pinName)
    {
      // A null or empty pin name is logged and refused, and the list is left unchanged. The caller
      // learns of it only through the false result.
      if (String.IsNullOrEmpty(pinName))
      {
        DOSer.Feedback.Interface.ErrorFeedbackExtension.LogConnectionError(this.Services.ErrorLogger.FLDErrorFeedback, 
            DOSer.Feedback.Interface.ErrorKind.UnexpectedValue, null);
        return false;
      }

      this.NegatedParameterConnections.Add(new cnsInput.DataImpl.PinData(pinName));
      return true;
    }

    public bool AddInvisibleForParameterConnection(string pinName)
    {
      if (String.IsNullOrEmpty(pinName))
      {
        DOSer.Feedback.Interface.ErrorFeedbackExtension.LogConnectionError(this.Services.ErrorLogger.FLDErrorFeedback, DOSer.Feedback.Interface.ErrorKind.UnexpectedValue, null);
        return false;
      }
      
      this.InvisibleParameterConnections.Add(new cnsInput.DataImpl.PinData(pinName));
      return true;
    }

    /// <summary>
    /// Follows the same rule as the pin methods: a null or empty value is logged and rejected, and
    /// any earlier display name stays.
    /// </summary>
    public bool AddDisplayName(string displayString)
    {
      if (String.IsNullOrEmpty(displayString))
      {
        DOSer.Feedback.Interface.ErrorFeedbackExtension.LogConnectionError(this.Services.ErrorLogger.FLDErrorFeedback, DOSer.Feedback.Interface.ErrorKind.UnexpectedValue, null);
        return false;
      }

      this.m_CallPartData.DisplayName = displayString;
      return true;
    }
    #endregion
  }
}
