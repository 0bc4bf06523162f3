namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartScaleToScale_X.Current.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using System;

    /// <summary>
    /// A factory for a current decorator implementing converting from GateType.Scale to GateType.Scale_X.
    /// </summary>
    internal class FactoryPartScaleToScale_XCurrent
        : FactoryCurrent
    {
        /// <summary>
        /// Construct a new instance of <see cref="FactoryPartScaleToScale_XCurrent"/>.
        /// </summary>
        public FactoryPartScaleToScale_XCurrent()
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
            // References are not converted, so the plain base decorator is enough.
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
            // Parts built here are the only ones NetPartScaleToScale_XCurrent recognises and
            // renames; changing this type turns the conversion off.
            return new PartPartScaleToScale_XCurrent(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Returns a new <see cref="CallPartBaseCurrent"/>.
        /// </summary>
        /// <param name="netBase">A reference to current net base.</param>
        /// /// <param name="createPartExchangeToDecorate">A delegate to exchange interface.</param>
        /// <returns>The new <see cref="CallPartBaseCurrent"/>.</returns>
        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
        {
            // Call parts keep the plain base type and so are never converted from Scale to
            // Scale_X.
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
            // Instruction parts keep the plain base type and are never converted.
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
            // Wires are not affected by the gate rename.
            return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
        }
    }
}
