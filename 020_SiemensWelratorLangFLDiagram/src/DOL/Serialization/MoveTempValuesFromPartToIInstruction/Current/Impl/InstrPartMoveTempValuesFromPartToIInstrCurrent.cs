/*
 * Gives an instruction part's template cardinalities, operations and types as one flat
 * TemplateValue list, and can clear them from the part data afterwards.
 * NetMoveTempValuesFromPartToIInstrCurrent calls GetTemplateValues, passes the list and
 * InstructionRefId to the move algorithm, then calls PurgeTemplateValues. After that pass the
 * values live on the instruction rather than in the part.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Current.Impl
{
	internal class InstrPartMoveTempValuesFromPartToIInstrCurrent : InstructionPartBaseCurrent
	{
		public InstrPartMoveTempValuesFromPartToIInstrCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
			: base(netBase, createInstructionPartExchangeToDecorate)
		{
		}

		public int? InstructionRefId
		{
			// Null when the part has no instruction ident; Move then reports an error only if
			// there are template values.
			get { return this.InstructionData.InstructionIdentRefId; }
		}

		public IList<TemplateValue> GetTemplateValues()
		{
			// A fresh list, so purging the part's collections later does not empty it. The order
			// is cardinalities, then operations, then types.
			IList<TemplateValue> templateValues = new List<TemplateValue>();

			if (this.PartData.TemplateCardinalities != null)
			{
				foreach (FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable.TemplateCardinalityCurrent templateCardinalityExt in this.PartData.TemplateCardinalities)
				{
					// For example, a cardinality named "N" with value 3 becomes
					// (TemplateCardinality, "N", "3").
					templateValues.Add(new TemplateValue(TemplateType.TemplateCardinality, templateCardinalityExt.Name, templateCardinalityExt.Cardinality.ToString()));
				}
			}

			if (this.PartData.TemplateOperations != null)
			{
				foreach (FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable.TemplateOperationCurrent templateOperationExt in this.PartData.TemplateOperations)
				{
					templateValues.Add(new TemplateValue(TemplateType.TemplateOperation, templateOperationExt.Name, templateOperationExt.Operation));
				}
			}

			if (this.PartData.TemplateTypes != null)
			{
				foreach (FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable.TemplateTypeCurrent templateTypeExt in this.PartData.TemplateTypes)
				{
					// Only the type's Name is kept as the value.
					templateValues.Add(new TemplateValue(TemplateType.TemplateType, templateTypeExt.Name, templateTypeExt.Type.Name));
				}
			}

			return templateValues;
		}

		/// <summary>
		/// Collections are emptied, not set to null. Collections that are already null are skipped.
		/// </summary>
		public void PurgeTemplateValues()
		{
			if (this.PartData.TemplateCardinalities != null)
			{
				this.PartData.TemplateCardinalities.Clear();
			}
			if (this.PartData.TemplateOperations != null)
			{
				this.PartData.TemplateOperations.Clear();
			}
			if (this.PartData.TemplateTypes != null)
			{
				this.PartData.TemplateTypes.Clear();
			}
		}
	}
}
