/*
 * A plain part that is created while FLG data is read. Apart from implementing the FLG part
 * interface, it only marks its part data as belonging to the diagnostic layer, right after the
 * base constructor has run.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG.Impl
{
  internal class PartFromFLG : PartBaseCurrent, IExchangePartForFLG
  {
    public PartFromFLG(
      NetBaseCurrent netBase,
      Func<IExchangePartCurrent> createPartExchangeToDecorate)
      : base(netBase, createPartExchangeToDecorate)
    {
      this.PartData.Layer = new ElementLayer?(ElementLayer.Diagnostic);
    }
  }
}
