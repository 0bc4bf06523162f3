/*
 * Gathers an instruction part's data from the exchange interface and exposes it through the
 * instruction call part data interface on the same object. The Add methods write into a private
 * instruction data container, and the read-only properties pass through to it, so every value
 * reads as null until it has been added. The instance reference is created by the services'
 * factory. Its read view is kept here, while its exchange view is stored in the container and
 * returned for the caller to fill.
 */
using System;

using DOSer = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization;
using cnsInput = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.ExchangeImpl
{
  internal class FldInstructionPart : FldPart,
                                      DOSer.ExchangeInterface.Current.IExchangeInstructionPartCurrent,
                                      cnsInput.DataInterface.IInstructionCallPartData,
                                      cnsInput.ExchangeImpl.Factory.IFldElement<DOSer.ExchangeInterface.Current.IExchangeInstructionPartCurrent, cnsInput.DataInterface.IInstructionCallPartData>
  {
    cnsInput.DataInterface.IInstructionCallPartData cnsInput.ExchangeImpl.Factory.IFldElement<DOSer.ExchangeInterface.Current.IExchangeInstructionPartCurrent, cnsInput.DataInterface.IInstructionCallPartData>.Access => this;
    DOSer.ExchangeInterface.Current.IExchangeInstructionPartCurrent cnsInput.ExchangeImpl.Factory.IFldElement<DOSer.ExchangeInterface.Current.IExchangeInstructionPartCurrent, cnsInput.DataInterface.IInstructionCallPartData>.Exchange => this;
    /// <summary>
    /// The nullable properties tell an EN or ENO flag that was never set apart from one that was
    /// set to false.
    /// </summary>
    private DOSer.DataContainer.Current.InstructionPartDataCurrent m_InstructionData = new DOSer.DataContainer.Current.InstructionPartDataCurrent();
    public cnsInput.DataInterface.IReferenceData InstanceReferenceData { get; private set; }
    public int? InstructionIdentRefId => this.m_InstructionData.InstructionIdentRefId;
    public bool? IsEnPinDisplayed => this.m_InstructionData.IsEnPinDisplayed;
    public bool? IsEnoPinDisplayed => this.m_InstructionData.IsEnoPinDisplayed;
    public string Name => this.m_InstructionData.Name;

    #region constructor
    public FldInstructionPart(cnsInput.ExchangeImpl.Factory.IFldElementServices services) : base(services)
    {
    }
    #endregion

    /// <summary>
    /// Each call makes a new reference and replaces the previous one in both places.
    /// </summary>
    public DOSer.ExchangeInterface.Current.IExchangeReferenceCurrent AddInstanceReference()
    {
      var instanceRef = this.Services.Factory.CreateReference();
      this.InstanceReferenceData = instanceRef.Access;
      this.m_InstructionData.InstanceReference = instanceRef.Exchange;
      return instanceRef.Exchange;
    }

    /// <summary>
    /// Always returns true, and the latest value wins, as with AddEn and AddEno.
    /// </summary>
    public bool AddInstructionIdentRefId(int refId)
    {
      this.m_InstructionData.InstructionIdentRefId = refId;
      return true;
    }

    public bool AddEn(bool isEnPinDisplayed)
    {
      this.m_InstructionData.IsEnPinDisplayed = isEnPinDisplayed;
      return true;
    }

    public bool AddEno(bool isEnoPinDisplayed)
    {
      this.m_InstructionData.IsEnoPinDisplayed = isEnoPinDisplayed;
      return true;
    }

    /// <summary>
    /// A null or empty name is logged as an unexpected value and returns false without touching the
    /// stored name.
    /// </summary>
    public bool AddName(string displayString)
    {
      if (String.IsNullOrEmpty(displayString))
      {
        DOSer.Feedback.Interface.ErrorFeedbackExtension.LogConnectionError(this.Services.ErrorLogger.FLDErrorFeedback, DOSer.Feedback.Interface.ErrorKind.UnexpectedValue, null);
        return false;
      }

      this.m_InstructionData.Name = displayString;
      return true;
    }
  }
}
