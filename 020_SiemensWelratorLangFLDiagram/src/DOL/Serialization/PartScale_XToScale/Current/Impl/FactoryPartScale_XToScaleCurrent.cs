namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScale_XToScale.Current.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using System;

    /// <summary>
    /// A factory for a current decorator implementing converting GateType.Scale_X to GateType.Scale.
    /// </summary>
    internal class FactoryPartScale_XToScaleCurrent
        : FactoryCurrent
    {
        /// <summary>
        /// Construct a new instance of <see cref="FactoryPartScale_XToScaleCurrent"/>.
        /// </summary>
        public FactoryPartScale_XToScaleCurrent()
            : base()
        {
        }

        /// <summary>
        /// Returns a new <see cref="ReferenceBaseCurrent"/>.
        /// </summary>
        /// <param name="netBase">A reference to current net base.</param>
        /// <param name="createReferenceExchangeToDecorate">A delegate to exchange interface.</param>
        /// <returns>The new <see cref="ReferenceBaseCurrent"/>.</returns>
        public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            // References need no rename, so the plain base decorator is returned.
            return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
        }

        /// <summary>
        /// Returns a new <see cref="PartBaseCurrent"/>.
        /// </summary>
        /// /// <param name="netBase">A reference to current net base.</param>
        /// <param name="createPartExchangeToDecorate">A delegate to exchange interface.</param>
        /// <returns>The new <see cref="PartBaseCurrent"/>.</returns>
        public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            // This is the only override that returns a special type, and it is what
            // NetPartScale_XToScaleCurrent checks for before renaming a gate.
            return new PartPartScale_XToScaleCurrent(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Returns a new <see cref="CallPartBaseCurrent"/>.
        /// </summary>
        /// <param name="netBase">A reference to current net base.</param>
        /// /// <param name="createPartExchangeToDecorate">A delegate to exchange interface.</param>
        /// <returns>The new <see cref="CallPartBaseCurrent"/>.</returns>
        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
        {
            // Call parts are built with the plain base type, so the net decorator's type check
            // never matches them and they keep their gate names.
            return new CallPartBaseCurrent(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Returns a new <see cref="InstructionPartBaseCurrent"/>.
        /// </summary>
        /// <param name="netBase">A reference to current net base.</param>
        /// <param name="createInstructionPartExchangeToDecorate">A delegate to exchange interface.</param>
        /// <returns>The new <see cref="InstructionPartBaseCurrent"/>.</returns>
        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            // Instruction parts likewise use the plain base type and are never renamed by this
            // decorator.
            return new InstructionPartBaseCurrent(netBase, createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// Returns a new <see cref="WireBaseCurrent"/>.
        /// </summary>
        /// <param name="netBase">A reference to current net base.</param>
        /// <param name="crateWireExchangeToDecorate">A delegate to exchange interface.</param>
        /// <returns>The new <see cref="WireBaseCurrent"/>.</returns>
        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            // Wires are passed through unchanged.
            return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
        }
    }
}
