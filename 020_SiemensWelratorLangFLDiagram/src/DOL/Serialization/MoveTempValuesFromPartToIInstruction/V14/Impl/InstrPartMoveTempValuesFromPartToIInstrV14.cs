/*
 * Decorates a V14 instruction part so its net can collect the template values stored on the part
 * data and then remove them. GetTemplateValues copies the cardinality, operation and type
 * collections, in that order, into a new list of string-valued TemplateValue objects.
 * PurgeTemplateValues clears those same collections in place. The net reads the values first,
 * passes them to the move algorithm, and purges afterwards.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.V14.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.V14.Impl
{
    internal class InstrPartMoveTempValuesFromPartToIInstrV14
        : Decorator.Base.V14.Impl.InstructionPartBaseV14
    {
        public InstrPartMoveTempValuesFromPartToIInstrV14(
            NetBaseV14 netBase,
            Func<IExchangePartV14> createPartExchangeToDecorate
            )
           : base(netBase, createPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Read from the instruction data on each access and may be null; the net hands it to the
        /// move algorithm unchanged.
        /// </summary>
        public Int32? InstructionRefId
        {
            get
            {
                return this.InstructionData.InstructionIdentRefId;
            }
        }

        /// <summary>
        /// Each present collection adds one TemplateValue per entry. Example: one operation and two
        /// types give three values, the operation first. If all three collections are null or
        /// empty, the result is an empty list rather than null.
        /// </summary>
        public IList<TemplateValue> GetTemplateValues()
        {
            IList<TemplateValue> values = new List<TemplateValue>();

            if (this.PartData.TemplateCardinalities != null)
            {
                foreach (var card in this.PartData.TemplateCardinalities)
                {
                    // The cardinality value is stored in its ToString form, because TemplateValue
                    // holds every kind of value as text.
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
                    // Only the type's Name string is carried over to the TemplateValue.
                    values.Add(new TemplateValue(
                         templateType: TemplateType.Type,
                        nameInBlock: type.Name,
                        value: type.Type.Name));
                }
            }
            return values;
        }

        /// <summary>
        /// Empties each collection that exists and leaves null ones null; GetTemplateValues called
        /// afterwards returns an empty list.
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
