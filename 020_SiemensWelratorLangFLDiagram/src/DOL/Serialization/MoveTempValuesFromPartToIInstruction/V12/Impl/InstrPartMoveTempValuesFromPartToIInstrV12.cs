/*
 * Decorates a V12 instruction part so the net can read and then remove the template values stored
 * on its part data. GetTemplateValues flattens three optional collections into one list of
 * TemplateValue objects tagged as cardinality, operation or type. PurgeTemplateValues empties the
 * same three collections in place. The net calls GetTemplateValues before the move and
 * PurgeTemplateValues after it. The list is a separate List of newly built objects, so purging
 * does not empty a list already handed out.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.V12.Impl
{
    internal class InstrPartMoveTempValuesFromPartToIInstrV12
        : Legacy.Decorator.Base.V12.Impl.InstructionPartBaseV12
    {
        public InstrPartMoveTempValuesFromPartToIInstrV12(
            NetBaseV12 netBase,
            Func<IExchangeInstructionPartV12> createInstructionPartExchangeToDecorate
            )
           : base(netBase, createInstructionPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Null when the instruction data carries no ident reference id; the value is passed on as
        /// is to the move algorithm.
        /// </summary>
        public Int32? InstructionRefId
        {
            get
            {
                return this.InstructionData.InstructionIdentRefId;
            }
        }

        /// <summary>
        /// Order is fixed: all cardinalities first, then operations, then types. Example: two
        /// cardinalities and one type give three values, with the type last. Null collections are
        /// skipped, so a part with none yields an empty list, never null.
        /// </summary>
        public IList<TemplateValue> GetTemplateValues()
        {
            IList<TemplateValue> values = new List<TemplateValue>();

            if (this.PartData.TemplateCardinalities != null)
            {
                foreach (var card in this.PartData.TemplateCardinalities)
                {
                    // The cardinality is turned into text with ToString, so every TemplateValue
                    // carries its value as a string whatever its kind.
                    values.Add(new TemplateValue(
                        templateType: TemplateType.Cardinality,
                        nameInBlock: card.Name,
                        value: card.Cardinality.ToString()));
                }
            }

            if (this.PartData.TemplateOperations != null)
            {
                foreach (var op in this.PartData.TemplateOperations)
                {
                    values.Add(new TemplateValue(
                        templateType: TemplateType.Operation,
                        nameInBlock: op.Name,
                        value: op.Operation));
                }
            }

            if (this.PartData.TemplateTypes != null)
            {
                foreach (var type in this.PartData.TemplateTypes)
                {
                    // Only the name of the entry's Type is kept, not the type object itself.
                    values.Add(new TemplateValue(
                         templateType: TemplateType.Type,
                        nameInBlock: type.Name,
                        value: type.Type.Name));
                }
            }
            return values;
        }

        /// <summary>
        /// Clears in place and leaves null collections as they are, so afterwards the collections
        /// are empty or null and a later GetTemplateValues returns an empty list.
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
