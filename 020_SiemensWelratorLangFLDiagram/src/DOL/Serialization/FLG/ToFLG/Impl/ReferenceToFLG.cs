/*
 * Collects the reference values that the current-format writer supplies and then passes them to an
 * FLG exchange reference. Each Add method only stores its value in a private ReferenceDataCurrent
 * and returns true. UpdateAndFlushData must be called afterwards to push the display name and ids
 * to the FLG side; values added after a flush wait until the next call.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.ToFLG.Impl
{
  internal class ReferenceToFLG : IExchangeReferenceCurrent
  {
    private NetToFLG m_NetToFLG;
    private IExchangeReferenceForFLG m_ReferenceExchangeToDecorate;
    /// <summary>
    /// Buffer that the Add methods fill and that UpdateAndFlushData reads; its nullable ids tell
    /// the flush which values were actually supplied.
    /// </summary>
    private ReferenceDataCurrent m_ReferenceData = new ReferenceDataCurrent();

    public ReferenceToFLG(NetToFLG netToFLG, IExchangeReferenceForFLG exchangeReference)
    {
      if (netToFLG == null)
        throw new ArgumentNullException(nameof (netToFLG));
      if (exchangeReference == null)
        throw new ArgumentNullException(nameof (exchangeReference));
      this.m_NetToFLG = netToFLG;
      this.m_ReferenceExchangeToDecorate = exchangeReference;
    }

    /// <summary>
    /// A repeated call overwrites the earlier id; nothing reaches the FLG reference until
    /// UpdateAndFlushData.
    /// </summary>
    public bool AddUId(int uId)
    {
      this.m_ReferenceData.UId = new int?(uId);
      return true;
    }

    public bool AddIdentRefId(int refId)
    {
      this.m_ReferenceData.RefId = new int?(refId);
      return true;
    }

    public bool AddDisplayName(string displayString)
    {
      this.m_ReferenceData.DisplayString = displayString;
      return true;
    }

    public bool AddConversionType(ConversionType conversionType)
    {
      this.m_ReferenceData.ConversionType = new ConversionType?(conversionType);
      return true;
    }

    public bool AddLayer(ElementLayer layer)
    {
      this.m_ReferenceData.Layer = new ElementLayer?(layer);
      return true;
    }

    /// <summary>
    /// Sends values in this order: display name, RefId, UId.
    /// </summary>
    public bool UpdateAndFlushData()
    {
      // The display name is always sent, even as null when none was added, and its result seeds
      // the flag; the ids are sent only when set. Because & does not short-circuit, every call is
      // still made after a failure and any single false makes the result false. Example: the name
      // succeeds, RefId is unset and the UId call fails, giving true, then a skipped call, then
      // false.
      bool succeeded = true & this.m_ReferenceExchangeToDecorate.AddDisplayName(this.m_ReferenceData.DisplayString);
      if (this.m_ReferenceData.RefId.HasValue)
        succeeded &= this.m_ReferenceExchangeToDecorate.AddIdentRefId(this.m_ReferenceData.RefId.Value);
      if (this.m_ReferenceData.UId.HasValue)
        succeeded &= this.m_ReferenceExchangeToDecorate.AddUId(this.m_ReferenceData.UId.Value);
      return succeeded;
    }
  }
}
