/*
 * Part decorator that, after the base update, reorders the part's template cardinalities,
 * operations and types to follow the order in which the gate family declares its template
 * parameters. The gate is looked up in the gate library of the owning net, which must be a
 * NetSortTemplateVariablesCurrent; if the library returns null, the lists are left as they are.
 * For each list an index map is built from the family parameters of the matching template type and
 * passed to SortTemplateVariables.Sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SortTemplateVariables.Current.Algo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

#pragma warning restore 1591

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.SortTemplateVariables.Current.Impl
{
    [CLSCompliant(false)]
    internal class PartSortTemplateVariablesCurrent : PartBaseCurrent
    {
        public PartSortTemplateVariablesCurrent(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate) : base(netBase, createPartExchangeToDecorate)
        {
        }

        protected IFLDGateLib GateLib
        {
            get
            {
                return ((NetSortTemplateVariablesCurrent) NetBase).GateLib;
            }
        }

        protected override bool UpdateData()
        {
            // Sorting starts only after base.UpdateData, and the base result is returned unchanged
            // whatever the sorting does.
            bool returnValue = base.UpdateData();
            var gate = this.GateLib.Get(this.PartData.Gate);
            if (gate != null)
            {
                // Lists with zero or one entry are kept as they are; a sorted list replaces the
                // old one, and Cast throws if an element is not of the list's type.
                if (PartData.TemplateCardinalities.Count > 1)
                {
                    PartData.TemplateCardinalities = Sort(PartData.TemplateCardinalities, this.GetIndexDictForTemplateType(gate, TemplateType.Cardinality)).Cast<TemplateCardinalityCurrent>().ToList();
                }
                if (PartData.TemplateOperations.Count > 1)
                {
                    PartData.TemplateOperations = Sort(PartData.TemplateOperations, this.GetIndexDictForTemplateType(gate, TemplateType.Operation)).Cast<TemplateOperationCurrent>().ToList();
                }
                if (PartData.TemplateTypes.Count > 1)
                {
                    PartData.TemplateTypes = Sort(PartData.TemplateTypes, this.GetIndexDictForTemplateType(gate, TemplateType.VariableType)).Cast<TemplateTypeCurrent>().ToList();
                }
            }
            return returnValue;
        }

        private IDictionary<string, int> GetIndexDictForTemplateType(IFLDGate gate, TemplateType templateType)
        {
            IDictionary<string, int> result = new Dictionary<string, int>();
            foreach (string name in
                gate.Family.TemplateParameterInfo
                    .Where(a =>
                        {
                            return a.Type == templateType;
                        })
                    .Select(a =>
                        {
                            return a.Name;
                        }))
            {
                // Indexes start at 1 in family order, so operations op1 then op2 give {op1:1,
                // op2:2}; a repeated name makes Add throw ArgumentException.
                result.Add(name, result.Count + 1);
            }
            return result;
        }

        private IEnumerable<BaseTemplateCurrent> Sort(IEnumerable<BaseTemplateCurrent> templateVariables, IDictionary<string, int> templateNameToIndex) {
            return Algo.SortTemplateVariables.Sort(templateVariables, templateNameToIndex);
        }
    }
}
