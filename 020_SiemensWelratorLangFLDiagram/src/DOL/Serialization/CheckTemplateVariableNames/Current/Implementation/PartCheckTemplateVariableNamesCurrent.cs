/*
 * Checks a gate-based part's template values against the template parameters of its gate family,
 * including any generated switch cases. Cardinality names are matched against single-string
 * parameters, operation names against multi-string parameters, and type names against type
 * parameters. The checker logs each mismatch through the net's error feedback.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Current.Implementation
{
    using System;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    class PartCheckTemplateVariableNamesCurrent : PartBaseCurrent, Interface.ICheckTemplateVariableNamesCurrent
    {
        public PartCheckTemplateVariableNamesCurrent(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Requires the owning net to be a NetCheckTemplateVariableNamesCurrent; with any other net
        /// type the explicit cast throws.
        /// </summary>
        private IFLDGateLib GateLib
        {
            get
            {
                return ((NetCheckTemplateVariableNamesCurrent)this.NetBase).GateLib;
            }
        }

        private IFamilyTemplateInfo[] GetFamilyTemplateInfo()
        {
            return FamilyTemplateInfoProviderCurrent.GetFamilyTemplateInfo(this.GateLib, this.PartData);
        }

        /// <summary>
        /// Example: a switch part with Card = 2 expects operations named CASE0 and CASE1, so an
        /// operation named CASE2 is reported as not existing unless the family itself declares it.
        /// </summary>
        public bool CheckTemplateVariableNames()
        {
            bool ret = true;
            var checker = new Algo.CheckTemplateVariableNamesAlgo(this.NetBase.ErrorFeedback, this.PartData.UId);

            IFamilyTemplateInfo[] familyTemplateInfo = this.GetFamilyTemplateInfo();

            // All three checks always run because &= does not short-circuit.
            ret &= checker.CheckTemplateNames(TemplateType.ConstantStringSingle, familyTemplateInfo.Where(tp => tp.Type == TemplateType.ConstantStringSingle).Select(tp => tp.Name), this.PartData.TemplateCardinalities.Select(tc => tc.Name));
            ret &= checker.CheckTemplateNames(TemplateType.ConstantStringMulti, familyTemplateInfo.Where(tp => tp.Type == TemplateType.ConstantStringMulti).Select(tp => tp.Name), this.PartData.TemplateOperations.Select(to => to.Name));
            ret &= checker.CheckTemplateNames(TemplateType.Types, familyTemplateInfo.Where(tp => tp.Type == TemplateType.Types).Select(tp => tp.Name), this.PartData.TemplateTypes.Select(tt => tt.Name));
            return ret;
        }
    }
}
