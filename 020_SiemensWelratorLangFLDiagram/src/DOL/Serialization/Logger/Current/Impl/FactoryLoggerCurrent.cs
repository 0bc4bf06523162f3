using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;





namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current.Impl
{
  /// <summary>
  /// A FactoryCurrent implementation which is used for logging
  /// </summary>
  internal class FactoryLoggerCurrent : FactoryCurrent
  {
    #region construction

    /// <summary>
    /// Initializes a new instance of the <see cref="FactoryLoggerCurrent"/> class.
    /// </summary>
    public FactoryLoggerCurrent()
      : base()
    {
    }

    #endregion construction

    #region overrides

    /// <summary>
    /// Creates a new IExchangeReferenceCurrent implementation
    /// </summary>
    /// <param name="netBase">The parent NetBaseCurrent instance.</param>
    /// <param name="createReferenceExchangeToDecorate">The function to create the IExchangeReferenceCurrent instance to decorate.</param>
    /// <returns>The new ReferenceBaseCurrent instance.</returns>
    public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
    {
      // Each returned object must implement ILogContentCurrent, because the net logger casts its
      // children to that interface.
      return new ReferenceLoggerCurrent(netBase, createReferenceExchangeToDecorate);
    }

    /// <summary>
    /// Creates a new IExchangePartCurrent implementation
    /// </summary>
    /// <param name="netBase">The parent NetBaseCurrent instance.</param>
    /// <param name="createPartExchangeToDecorate">The function to create the IExchangePartCurrent instance to decorate.</param>
    /// <returns>The new PartBaseCurrent instance.</returns>
    public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
    {
      return new PartLoggerCurrent(netBase, createPartExchangeToDecorate);
    }

    /// <summary>
    /// Creates a new IExchangeCallPartCurrent implementation
    /// </summary>
    /// <param name="netBase">The parent NetBaseCurrent instance.</param>
    /// <param name="createPartExchangeToDecorate">The function to create the IExchangeCallPartCurrent instance to decorate.</param>
    /// <returns>The new CallPartBaseCurrent instance.</returns>
    public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
    {
      // Call parts get their own logger so that BlockInterfaceInfo ident data is written in
      // addition to the plain part data.
      return new CallPartLoggerCurrent(netBase, createPartExchangeToDecorate);
    }

    /// <summary>
    /// Creates a new IExchangeInstructionPartCurrent implementation
    /// </summary>
    /// <param name="netBase">The parent NetBaseCurrent instance.</param>
    /// <param name="createInstructionPartExchangeToDecorate">The function to create the IExchangeInstructionPartCurrent instance to decorate.</param>
    /// <returns>The new InstructionPartBaseCurrent instance.</returns>
    public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
    {
      // Instruction parts log their instruction ident, which plain parts have none of.
      return new InstructionPartLoggerCurrent(netBase, createInstructionPartExchangeToDecorate);
    }

    /// <summary>
    /// Creates a new IExchangeWireCurrent implementation
    /// </summary>
    /// <param name="netBase">The parent NetBaseCurrent instance.</param>
    /// <param name="crateWireExchangeToDecorate">The function to create the IExchangeWireCurrent instance to decorate.</param>
    /// <returns>The new WireBaseCurrent instance.</returns>
    public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
    {
      return new WireLoggerCurrent(netBase, crateWireExchangeToDecorate);
    }

    #endregion overrides
  }
}
