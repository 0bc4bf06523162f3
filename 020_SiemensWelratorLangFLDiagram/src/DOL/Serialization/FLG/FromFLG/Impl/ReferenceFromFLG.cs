/*
 * A reference created while FLG data is read, whether it ends up as a label, a net reference, or a
 * callee or instance reference. It only adds the FLG interface, and once the base constructor has
 * run it sets its reference data's layer to diagnostic.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG.Impl
{
  internal class ReferenceFromFLG : 
    ReferenceBaseCurrent,
    IExchangeReferenceForFLG
  {
    public ReferenceFromFLG(
      NetBaseCurrent netBase,
      Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
      : base(netBase, createReferenceExchangeToDecorate)
    {
      this.ReferenceData.Layer = new ElementLayer?(ElementLayer.Diagnostic);
    }
  }
}
