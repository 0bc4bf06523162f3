/*
 * Gives the decorator framework logger variants of references, parts, call parts, instruction
 * parts and wires. Each variant is built around the delegate that creates its decorated exchange
 * object. FLDLoggerEOM hands this factory to its nets, so the elements of a logged net come out as
 * logger types.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.EOM.Impl
{
	internal class FactoryLoggerEOM : FactoryEOM
	{
		/// <summary>
		/// Adds no state of its own. Each override only picks the logger class and passes its
		/// arguments through unchanged.
		/// </summary>
		public FactoryLoggerEOM()
		{
		}

		public override ReferenceBaseEOM GetNewReferenceBase(NetBaseEOM netBase, Func<IExchangeReferenceEOM> createReferenceExchangeToDecorate)
		{
			return new ReferenceLoggerEOM(netBase, createReferenceExchangeToDecorate);
		}
		public override PartBaseEOM GetNewPartBase(NetBaseEOM netBase, Func<IExchangePartEOM> createPartExchangeToDecorate)
		{
			return new PartLoggerEOM(netBase, createPartExchangeToDecorate);
		}
		public override CallPartBaseEOM GetNewCallPartBase(NetBaseEOM netBase, Func<IExchangeCallPartEOM> createPartExchangeToDecorate)
		{
			return new CallPartLoggerEOM(netBase, createPartExchangeToDecorate);
		}
		public override InstructionPartBaseEOM GetNewInstructionPartBase(NetBaseEOM netBase, Func<IExchangeInstructionPartEOM> createInstructionPartExchangeToDecorate)
		{
			return new InstructionPartLoggerEOM(netBase, createInstructionPartExchangeToDecorate);
		}
		public override WireBaseEOM GetNewWireBase(NetBaseEOM netBase, Func<IExchangeWireEOM> crateWireExchangeToDecorate)
		{
			return new WireLoggerEOM(netBase, crateWireExchangeToDecorate);
		}
	}
}
