namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.PartAssignmentAttemptToSymbol.Current.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using System;

    /// <summary>
    /// A factory for a <see cref="PartBaseCurrent"/>
    /// </summary>
    internal class FactoryPartAssignmentAttemptToSymbolCurrent
        : FactoryCurrent
    {
        /// <summary>
        /// Construct a new instance of <see cref="FactoryPartAssignmentAttemptToSymbolCurrent"/>.
        /// </summary>
        public FactoryPartAssignmentAttemptToSymbolCurrent()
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
            // References have no gate type, so they get the plain base decorator.
            return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
        }

        /// <summary>
        /// Returns a new <see cref="PartBaseCurrent"/>.
        /// </summary>
        /// <param name="netBase">A reference to current net base.</param>
        /// /// <param name="createPartExchangeToDecorate">A delegate to exchange interface.</param>
        /// <returns>The new <see cref="PartBaseCurrent"/>.</returns>
        public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            // Only ordinary parts are wrapped so that their AssignmentAttempt gate can be written
            // as "?=".
            return new PartPartAssignmentAttemptToSymbolCurrent(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Returns a new <see cref="CallPartBaseCurrent"/>.
        /// </summary>
        /// <param name="netBase">A reference to current net base.</param>
        /// /// <param name="createPartExchangeToDecorate">A delegate to exchange interface.</param>
        /// <returns>The new <see cref="CallPartBaseCurrent"/>.</returns>
        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
        {
            // Call parts are not wrapped, so an AssignmentAttempt name on a call part would be
            // written unchanged.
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
            // Instruction parts are not wrapped and keep their gate name.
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
            // Wires pass through unchanged.
            return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
        }
    }
}
