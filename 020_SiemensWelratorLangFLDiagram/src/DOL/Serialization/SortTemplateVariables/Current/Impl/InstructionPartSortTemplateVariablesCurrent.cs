/*
 * Reorders an instruction part's template cardinalities, operations and types after the base
 * update. It first looks up the referenced instruction through the ident manager of the enclosing
 * NetSortTemplateVariablesCurrent. Each list is sorted with a map built from the instruction's
 * template parameters of the matching kind, from parameter name to its 1-based position. If the
 * lookup gives no instruction, all three lists keep their order.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SortTemplateVariables.Current.Algo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SortTemplateVariables.Current.Impl
{
    internal class InstructionPartSortTemplateVariablesCurrent : InstructionPartBaseCurrent
    {
        public InstructionPartSortTemplateVariablesCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
            : base(netBase, createInstructionPartExchangeToDecorate) { }

        /// <summary>
        /// The cast requires the part's net decorator to be a NetSortTemplateVariablesCurrent. Any
        /// other net type throws InvalidCastException.
        /// </summary>
        protected IIdentManager IdentManager
        {
            get { return ((NetSortTemplateVariablesCurrent)this.NetBase).IdentManager; }
        }

        protected override bool UpdateData()
        {
            bool toReturn = base.UpdateData();

            // A null IdentManager gives null here through the null-conditional. A missing
            // InstructionIdentRefId does not skip the lookup; the default id is passed instead.
            IInstruction instruction = (IInstruction)this.IdentManager?.Get(this.InstructionData.InstructionIdentRefId.GetValueOrDefault());
            if (instruction != null)
            {
                // A map is built only for a list with more than one entry, and each kind gets its
                // own map.
                if (this.PartData.TemplateCardinalities.Count > 1)
                {
                    this.PartData.TemplateCardinalities = this.Sort(this.PartData.TemplateCardinalities, GetIndexDictForTemplateType(instruction, TemplateType.TypeCardinality)).Cast<TemplateCardinalityCurrent>().ToList();
                }

                if (this.PartData.TemplateOperations.Count > 1)
                {
                    this.PartData.TemplateOperations = this.Sort(this.PartData.TemplateOperations, GetIndexDictForTemplateType(instruction, TemplateType.TypeOplist)).Cast<TemplateOperationCurrent>().ToList();
                }

                if (this.PartData.TemplateTypes.Count > 1)
                {
                    this.PartData.TemplateTypes = this.Sort(this.PartData.TemplateTypes, GetIndexDictForTemplateType(instruction, TemplateType.TypeVariable)).Cast<TemplateTypeCurrent>().ToList();
                }
            }

            return toReturn;
        }

        private static IDictionary<string, int> GetIndexDictForTemplateType(IInstruction instruction, TemplateType templateType)
        {
            IDictionary<string, int> retval = new Dictionary<string, int>();

            // Only parameters of the requested kind are counted, so positions are per kind. For
            // example, parameters variable A, oplist B and variable C give A→1 and C→2 for
            // TypeVariable. A repeated name within one kind makes Add throw ArgumentException.
            foreach (TemplateParameter templatePara in instruction.TemplateParameterInfo.Where(a => a.Type == templateType))
            {
                retval.Add(templatePara.Name, (retval.Count + 1));
            }

            return retval;
        }

        /// <summary>
        /// Uses the same algorithm as call parts, but here the map is never null.
        /// </summary>
        private IEnumerable<BaseTemplateCurrent> Sort(IEnumerable<BaseTemplateCurrent> templateVariables, IDictionary<string, int> templateNameToIndex)
        {
            return Algo.SortTemplateVariables.Sort(templateVariables, templateNameToIndex);
        }
    }
}
