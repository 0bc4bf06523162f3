/*
 * A call part that is built while FLG data is read. It decorates an exchange call part obtained
 * through the supplied delegate, and right after the base constructor runs it puts its part data
 * on the diagnostic layer. The FLG reader attaches callee and instance references through the
 * explicit interface methods, which go through the net's factory.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG.Impl
{
  internal class CallPartFromFLG : 
    CallPartBaseCurrent,
    IExchangeCallPartForFLG,
    IExchangePartForFLG
  {
    public CallPartFromFLG(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
      : base(netBase, createCallPartExchangeToDecorate)
    {
      this.PartData.Layer = new ElementLayer?(ElementLayer.Diagnostic);
    }

    IExchangeReferenceForFLG IExchangeCallPartForFLG.AddCalleeReference()
    {
      // The lambda calls AddCalleeReference on the decorated call part whenever the base class
      // invokes it. The cast requires the net's factory to return a ReferenceFromFLG, as
      // FactoryFromFLG does; any other factory makes this throw InvalidCastException.
      ReferenceFromFLG referenceBase = (ReferenceFromFLG) this.NetBase.Factory.GetNewReferenceBase(this.NetBase, (Func<IExchangeReferenceCurrent>) (() => this.CallPartExchangeToDecorate.AddCalleeReference()));
      this.CalleeReference = (ReferenceBaseCurrent) referenceBase;
      return (IExchangeReferenceForFLG) referenceBase;
    }

    IExchangeReferenceForFLG IExchangeCallPartForFLG.AddInstanceReference()
    {
      // Same pattern as the callee reference, but the lambda forwards to AddInstanceReference on
      // the decorated call part and the result is stored as the instance reference.
      ReferenceFromFLG referenceBase = (ReferenceFromFLG) this.NetBase.Factory.GetNewReferenceBase(this.NetBase, (Func<IExchangeReferenceCurrent>) (() => this.CallPartExchangeToDecorate.AddInstanceReference()));
      this.InstanceReference = (ReferenceBaseCurrent) referenceBase;
      return (IExchangeReferenceForFLG) referenceBase;
    }
  }
}
