/*
 * An instruction part that is built while FLG data is read. After the base constructor has run it
 * marks its part data as diagnostic-layer, and it lets the FLG reader attach an instance reference
 * that forwards to the decorated instruction exchange.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

#nullable disable
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG.Impl
{
  internal class InstructionPartFromFLG : 
    InstructionPartBaseCurrent,
    IExchangeInstructionPartForFLG,
    IExchangePartForFLG
  {
    public InstructionPartFromFLG(
      NetBaseCurrent netBase,
      Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
      : base(netBase, createInstructionPartExchangeToDecorate)
    {
      this.PartData.Layer = new ElementLayer?(ElementLayer.Diagnostic);
    }

    IExchangeReferenceForFLG IExchangeInstructionPartForFLG.AddInstanceReference()
    {
      // Unlike the call part, this builds the ReferenceFromFLG directly instead of asking the
      // net's factory, so the reference type does not depend on which factory the net holds.
      ReferenceFromFLG referenceFromFlg = new ReferenceFromFLG(this.NetBase, (Func<IExchangeReferenceCurrent>) (() => this.InstructionExchangeToDecorate.AddInstanceReference()));
      this.InstanceReference = (ReferenceBaseCurrent) referenceFromFlg;
      return (IExchangeReferenceForFLG) referenceFromFlg;
    }
  }
}
