/*
 * Reorders a call part's template cardinalities, operations and types after the base decorator's
 * update, using the shared sorting algorithm. Unlike instruction parts, call parts have no
 * instruction to take a parameter order from, so they always pass null as the name-to-index map.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SortTemplateVariables.Current.Algo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SortTemplateVariables.Current.Impl
{
    internal class CallPartSortTemplateVariablesCurrent : CallPartBaseCurrent
    {
        public CallPartSortTemplateVariablesCurrent(NetBaseCurrent netBase,
            Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
            : base(netBase, createCallPartExchangeToDecorate) { }

        /// <summary>
        /// The base update runs first and its result is returned unchanged, so sorting never
        /// affects the return value.
        /// </summary>
        protected override bool UpdateData()
        {
            bool toReturn = base.UpdateData();

            // A list with zero or one entry is left as it is. A longer list is replaced by a new
            // list holding the sorted sequence, cast back to the concrete element type.
            if (this.PartData.TemplateCardinalities.Count > 1)
            {
                this.PartData.TemplateCardinalities = this.Sort(this.PartData.TemplateCardinalities, null).Cast<TemplateCardinalityCurrent>().ToList();
            }

            if (this.PartData.TemplateOperations.Count > 1)
            {
                this.PartData.TemplateOperations = this.Sort(this.PartData.TemplateOperations, null).Cast<TemplateOperationCurrent>().ToList();
            }

            if (this.PartData.TemplateTypes.Count > 1)
            {
                this.PartData.TemplateTypes = this.Sort(this.PartData.TemplateTypes, null).Cast<TemplateTypeCurrent>().ToList();
            }

            return toReturn;
        }

        /// <summary>
        /// This is the single call site for the three lists, and templateNameToIndex is always null
        /// from this class.
        /// </summary>
        private IEnumerable<BaseTemplateCurrent> Sort(IEnumerable<BaseTemplateCurrent> templateVariables,
            IDictionary<string, int> templateNameToIndex)
        {
            return Algo.SortTemplateVariables.Sort(templateVariables, templateNameToIndex);
        }
    }
}
