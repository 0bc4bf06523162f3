/*
 * Supplies the decorator elements for a current-format net that moves template values. References,
 * plain parts, call parts and wires stay plain base types. Instruction parts become
 * InstrPartMoveTempValuesFromPartToIInstrCurrent. NetMoveTempValuesFromPartToIInstrCurrent
 * recognises instruction parts by that type, so this factory decides which parts have their values
 * moved.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Current.Impl
{
	internal class FactoryMoveTempValuesFromPartToIInstrCurrent : FactoryCurrent
	{
		public FactoryMoveTempValuesFromPartToIInstrCurrent()
		{
		}

		public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
		{
			return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
		}
		public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
		{
			return new PartBaseCurrent(netBase, createPartExchangeToDecorate);
		}
		/// <summary>
		/// Call parts keep the base type, so the net's type check skips them and their template
		/// values stay on the part.
		/// </summary>
		public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createPartExchangeToDecorate)
		{
			return new CallPartBaseCurrent(netBase, createPartExchangeToDecorate);
		}
		public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
		{
			// The only override that returns a specialised type. Returning the base type here
			// would make the net skip every part and move no values.
			return new InstrPartMoveTempValuesFromPartToIInstrCurrent(netBase, createInstructionPartExchangeToDecorate);
		}
		public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
		{
			return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
		}
	}
}
