namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation
{
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;

    /// <summary>
    /// This class is responsible to create the "...FromEOM" objects.
    /// </summary>
    internal class FactoryFromEOM : FactoryCurrent
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public FactoryFromEOM()
        {
        }

        /// <summary>
        /// Creates a reference base object.
        /// </summary>
        /// <param name="netBase">The parent object.</param>
        /// <param name="createReferenceExchangeToDecorate">The method for creating of a reference exchange to decorate.</param>
        /// <returns>A "ReferenceFromEOM-object".</returns>
        public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            // Each override returns the FromEOM decorator, so the shared factory code builds
            // elements that also implement the EOM exchange interfaces.
            return new ReferenceFromEOM(netBase, createReferenceExchangeToDecorate);
        }

        /// <summary>
        /// Creates a part base object.
        /// </summary>
        /// <param name="netBase">The parent object.</param>
        /// <param name="createPartExchangeToDecorate">The method for creating of a part exchange to decorate.</param>
        /// <returns>A "PartFromEOM-object".</returns>
        public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            // The parent net and the delegate are passed on unchanged; the exchange object is
            // created by the delegate, not by this factory.
            return new PartFromEOM(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Creates a callPart base object.
        /// </summary>
        /// <param name="netBase">The parent object.</param>
        /// <param name="createPartExchangeToDecorate">The method for creating of a call part exchange to decorate.</param>
        /// <returns>A "CallPartFromEOM-object".</returns>
        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
        {
            // CallPartFromEOM.AddInstanceReference casts the factory result to ReferenceFromEOM,
            // so this factory and GetNewReferenceBase must stay in step.
            return new CallPartFromEOM(netBase, createPartExchangeToDecorate);
        }

        /// <summary>
        /// Creates a instructionPart base object.
        /// </summary>
        /// <param name="netBase">The parent object.</param>
        /// <param name="createInstructionPartExchangeToDecorate">The method for creating of an instruction part exchange to decorate.</param>
        /// <returns>A "InstructionPartFromEOM-object".</returns>
        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartFromEOM(netBase, createInstructionPartExchangeToDecorate);
        }

        /// <summary>
        /// Creates a wire base object.
        /// </summary>
        /// <param name="netBase">The parent object.</param>
        /// <param name="crateWireExchangeToDecorate">The method for creating of a wire exchange to decorate.</param>
        /// <returns>A "WireFromEOM-object".</returns>
        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            // Wires get the same decorator treatment so the UID renumbering can reach them as
            // well.
            return new WireFromEOM(netBase, crateWireExchangeToDecorate);
        }
    }
}
