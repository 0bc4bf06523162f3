/*
 * Factory handed to NetCheckAutomode by FLDCheckAutomode that picks the decorator for each kind of
 * net element. Parts, call parts and instruction parts get decorators that check automode usage,
 * while references and wires get the plain base decorators.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.CheckAutomode.Implementation
{
  /// <summary>
  /// implementation to decorate exchange
  /// </summary>
  internal class FactoryCheckAutomode : FactoryCurrent
  {
    #region Methods
    public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
    {
      // Plain base decorator, so references pass through this layer without any automode check.
      return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
    }

    /// <summary>
    /// Each of the three part decorators returned by this factory implements ICheckAutomode.
    /// NetCheckAutomode.UpdateData casts every entry of Parts to that interface, so any new part
    /// decorator returned here must implement it too.
    /// </summary>
    public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecoratecreatePartExchangeToDecorate)
    {
      return new PartCheckAutomode(netBase, createPartExchangeToDecoratecreatePartExchangeToDecorate);
    }

    public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase,  Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
    {
      return new CallPartCheckAutomode(netBase, createCallPartExchangeToDecorate);
    }
    public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
    {
      return new InstructionPartCheckAutomode(netBase, createInstructionPartExchangeToDecorate);
    }
    public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
    {
      // Plain base decorator, so wires pass through this layer unchanged.
      return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
    }
    #endregion //Methods
  }
}
