/*
 * A wire that is created while FLG data is read. It only adds the FLG wire interface, and right
 * after the base constructor has run it sets its wire data's layer to diagnostic.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

#nullable disable
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG.Impl
{
  internal class WireFromFLG : WireBaseCurrent, IExchangeWireForFLG
  {
    public WireFromFLG(
      NetBaseCurrent netBase,
      Func<IExchangeWireCurrent> createWireExchangeToDecorate)
      : base(netBase, createWireExchangeToDecorate)
    {
      this.WireData.Layer = new ElementLayer?(ElementLayer.Diagnostic);
    }
  }
}
