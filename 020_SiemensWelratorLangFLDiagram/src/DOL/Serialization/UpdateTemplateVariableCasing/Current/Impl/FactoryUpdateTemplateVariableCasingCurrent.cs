/*
 * Chooses the decorator class for each element kind of a net, so that only parts, call parts and
 * instruction parts get template-variable casing handling while references and wires keep the base
 * decorators. The net decorator is created with this factory and hands each created element its
 * net and a function that makes the exchange object to decorate.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateTemplateVariableCasing.Current.Impl
{
	/// <summary>
	/// Factory-Klasse zum Erzeugen von Updatern.
	/// </summary>
	internal class FactoryUpdateTemplateVariableCasingCurrent : FactoryCurrent
	{
		/// <inheritdoc />
		public FactoryUpdateTemplateVariableCasingCurrent() { }

		#region FactoryCurrent Methoden

		/// <inheritdoc cref="FactoryCurrent.GetNewReferenceBase"/>
		public override ReferenceBaseCurrent GetNewReferenceBase(NetBaseCurrent netBase, Func<IExchangeReferenceCurrent> createReferenceExchangeToDecorate)
		{
			// References need no casing handling here, so the base decorator is returned as is.
			return new ReferenceBaseCurrent(netBase, createReferenceExchangeToDecorate);
		}

		/// <inheritdoc cref="FactoryCurrent.GetNewPartBase"/>
		public override PartBaseCurrent GetNewPartBase(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
		{
			return new PartUpdateTemplateVariableCasingCurrent(netBase, createPartExchangeToDecorate);
		}

		/// <inheritdoc cref="FactoryCurrent.GetNewCallPartBase"/>
		public override CallPartBaseCurrent GetNewCallPartBase(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
		{
			// This variant logs every template cardinality, operation and type in the part data as
			// a value for a non-existing variable and fails the update.
			return new CallPartUpdateTemplateVariableCasingCurrent(netBase, createCallPartExchangeToDecorate);
		}

		/// <inheritdoc cref="FactoryCurrent.GetNewInstructionPartBase"/>
		public override InstructionPartBaseCurrent GetNewInstructionPartBase(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
		{
			// This variant corrects the casing of template names and operation values against the
			// instruction's own templates and stores them back.
			return new InstructionPartUpdateTemplateVariableCasingCurrent(netBase, createInstructionPartExchangeToDecorate);
		}

		/// <inheritdoc cref="FactoryCurrent.GetNewWireBase"/>
		public override WireBaseCurrent GetNewWireBase(NetBaseCurrent netBase, Func<IExchangeWireCurrent> crateWireExchangeToDecorate)
		{
			// Wires, like references, use the base decorator.
			return new WireBaseCurrent(netBase, crateWireExchangeToDecorate);
		}

		#endregion
	}
}
