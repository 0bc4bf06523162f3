/*
 * Supplies the decorator objects used when a net is checked for template variable names. Parts,
 * call parts and instruction parts get check-specific wrapper types, while references and wires
 * get the plain base wrappers. Each method passes the owning net and the delegate that creates the
 * decorated exchange object straight to the constructor.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Current.Implementation
{
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

    class FactoryCheckTemplateVariableNamesCurrent : FactoryCurrent
    {
        public FactoryCheckTemplateVariableNamesCurrent()
        {
        }

        /// <summary>
        /// References stay undecorated base objects; only the three part kinds get check-specific
        /// types.
        /// </summary>
        public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
        {
            return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
        }

        /// <summary>
        /// Parts built here must implement ICheckTemplateVariableNamesCurrent, because the net's
        /// UpdateData casts every entry of Parts to that interface and a part of another type would
        /// make that cast throw.
        /// </summary>
        public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
        {
            return new PartCheckTemplateVariableNamesCurrent(netBase, createPartExchangeToDecorate);
        }

        public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
        {
            return new CallPartCheckTemplateVariableNamesCurrent(netBase, createCallPartExchangeToDecorate);
        }

        public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
        {
            return new InstructionPartCheckTemplateVariableNamesCurrent(netBase, createInstructionPartExchangeToDecorate);
        }

        public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
        {
            return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
        }
    }
}
