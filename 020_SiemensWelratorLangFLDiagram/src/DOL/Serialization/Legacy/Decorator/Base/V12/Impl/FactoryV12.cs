/*
 * Builds the decorator objects that a V12 net hands out for references, parts, call parts,
 * instruction parts and wires. NetBaseV12 calls these methods from AddLabel, AddPart and its other
 * Add methods, and InstructionPartBaseV12 calls one from AddInstanceReference. Each method passes
 * on the owning net and a delegate without calling the delegate here. Every method is virtual, so
 * a subclass set as the net's factory can return derived decorators in place of these base types.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl
{
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

    /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Factory"/>
    class FactoryV12
    {
        /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Factory.GetNewReferenceBase"/>
        public virtual ReferenceBaseV12 GetNewReferenceBase(
            NetBaseV12 netBase,
            Func<IExchangeReferenceV12> createReferenceExchangeToDecorate)
        {
            // The net passed in is the one whose Factory is used later for nested elements, such
            // as an instruction part's instance reference.
            return new ReferenceBaseV12(netBase, createReferenceExchangeToDecorate);
        }/// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Factory.GetNewPartBase"/>
        public virtual PartBaseV12 GetNewPartBase(
            NetBaseV12 netBase,
            Func<IExchangePartV12> createPartExchangeToDecorate)
        {
            return new PartBaseV12(netBase, createPartExchangeToDecorate);
        }/// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Factory.GetNewCallPartBase"/>
        public virtual CallPartBaseV12 GetNewCallPartBase(
            NetBaseV12 netBase,
            Func<IExchangeCallPartV12> createCallPartExchangeToDecorate)
        {
            return new CallPartBaseV12(netBase, createCallPartExchangeToDecorate);
        }
        /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Factory.GetNewInstructionPartBase"/>
        public virtual InstructionPartBaseV12 GetNewInstructionPartBase(
            NetBaseV12 netBase,
            Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate)
        {
            // NetBaseV12 adds the returned object to its Parts list, so it is purged, flushed and
            // given UIds like any other part.
            return new InstructionPartBaseV12(netBase, createInstructionPartExchangeToDecorate);
        }
        /// <see cref="Siemens.Simatic.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Factory.GetNewWireBase"/>
        public virtual WireBaseV12 GetNewWireBase(
            NetBaseV12 netBase,
            Func<IExchangeWireV12> crateWireExchangeToDecorate)
        {
            return new WireBaseV12(netBase, crateWireExchangeToDecorate);
        }
    }
}
