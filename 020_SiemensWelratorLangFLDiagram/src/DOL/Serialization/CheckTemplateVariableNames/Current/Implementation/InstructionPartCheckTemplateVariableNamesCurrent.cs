/*
 * Checks, for an instruction part, that the template values stored for this usage match the
 * template parameters that the instruction declares. The instruction is resolved through the net's
 * ident manager from the part's instruction ident reference. Its declared parameters form the
 * library side, and the values recorded for the compile unit and the part's location form the user
 * side. Names are compared separately for single strings, multi strings and types, and the checker
 * logs each mismatch through the net's error feedback.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Current.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    class InstructionPartCheckTemplateVariableNamesCurrent : InstructionPartBaseCurrent, Interface.ICheckTemplateVariableNamesCurrent
    {
        public InstructionPartCheckTemplateVariableNamesCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
            : base(netBase, createInstructionPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Requires the owning net to be a NetCheckTemplateVariableNamesCurrent; with any other net
        /// type the explicit cast throws.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit CompileUnit
        {
            get
            {
                return ((NetCheckTemplateVariableNamesCurrent)this.NetBase).CompileUnit;
            }
        }

        /// <summary>
        /// Returns null when the part has no instruction ident reference.
        /// </summary>
        private IInstruction GetInstructionIdent()
        {
            IInstruction ret = null;
            if (this.InstructionData.InstructionIdentRefId.HasValue)
            {
                ret = (IInstruction)((NetCheckTemplateVariableNamesCurrent)this.NetBase).IdentManager.Get(this.InstructionData.InstructionIdentRefId.Value);
            }

            return ret;
        }

        private TemplateParameter[] GetTemplateVariablesFromInstruction()
        {
            IInstruction instructionIdent = this.GetInstructionIdent();

            // An unresolved instruction leaves the library side empty for every template type.
            return instructionIdent == null ? new TemplateParameter[0] : instructionIdent.TemplateParameterInfo;
        }

        /// <summary>
        /// Returns null only when the instruction cannot be resolved; otherwise it returns a list,
        /// which may be empty.
        /// </summary>
        private IList<TemplateValue> GetTemplateValues()
        {
            IInstruction instructionIdent = this.GetInstructionIdent();

            if (instructionIdent == null)
            {
                return null;
            }

            // A part without a UId is looked up at location 0. If the instruction has no usage for
            // this compile unit and location, the null-conditional makes the whole chain null,
            // which ends as an empty list below.
            var templateValues = instructionIdent
                                .GetInstructionUsageForLocation(this.CompileUnit.RefID, this.PartData.UId.GetValueOrDefault())
                                ?.TemplateValueHandler
                                .GetTemplateValues();

            // templateValues from libary can be NULL -> not all libaries are refreshed -> after refreshing they return templateValues with length 0
            return templateValues == null ? new List<TemplateValue>(0) : templateValues;
        }

        private static IEnumerable<string> GetNamesFromTemplateValues(IList<TemplateValue> templateValues, TemplateType type)
        {
            if (templateValues == null)
            {
                return new string[0];
            }

            // Filtering keeps duplicates, so a name recorded twice reaches the checker twice and
            // is reported as defined more than once.
            return templateValues.Where(tv => tv.Type == type).Select(tv => tv.Name);
        }

        private static IEnumerable<string> GetNamesFromTemplateParameterInfo(TemplateParameter[] templateParameterInfo, TemplateType type)
        {
            if (templateParameterInfo == null)
            {
                return new string[0];
            }

            return templateParameterInfo.Where(tp => tp.Type == type).Select(tp => tp.Name);
        }

        /// <summary>
        /// Example: when no instruction is resolved, both sides are empty for every type, so the
        /// checker returns true without logging anything.
        /// </summary>
        public bool CheckTemplateVariableNames()
        {
            bool ret = true;

            var checker = new Algo.CheckTemplateVariableNamesAlgo(this.NetBase.ErrorFeedback, this.PartData.UId);

            TemplateParameter[] templateParameterInfo = this.GetTemplateVariablesFromInstruction();

            IList<TemplateValue> templateValues = this.GetTemplateValues();

            foreach (var type in new TemplateType[] { TemplateType.ConstantStringSingle, TemplateType.ConstantStringMulti, TemplateType.Types })
            {
                // The &= operator does not short-circuit, so all three types are checked even
                // after one fails, and every error of the part is logged in a single pass.
                ret &= checker.CheckTemplateNames(type, GetNamesFromTemplateParameterInfo(templateParameterInfo, type), GetNamesFromTemplateValues(templateValues, type));
            }

            return ret;
        }
    }
}
