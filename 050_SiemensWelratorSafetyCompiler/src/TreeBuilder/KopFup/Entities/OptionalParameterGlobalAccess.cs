/*
 * Optional parameter whose value is a global-access ident, shown by its variable name. The display
 * text is taken in the constructor, after the base constructor has stored the ident that
 * DisplayValue reads.
 */
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class OptionalParameterGlobalAccess : OptionalParameterBase<IIdentWrapper>
    {
        public OptionalParameterGlobalAccess(IFRuntimegroup usedInFRuntimegroup, OptionalParameterType parameterType, IIdentWrapper ident, IOfflineBlockBase parentBlock, int networkIdOfUsage,IFNode callNode)
            : base(usedInFRuntimegroup, parameterType, ident, parentBlock, networkIdOfUsage,callNode)
        {
            InitializeStaticValues(DisplayValue, false);
        }

        /// <summary>
        /// Reads the stored ident through the general IIdentWrapper view, so any ident kind passed
        /// in displays its VariableName.
        /// </summary>
        public override string DisplayValue => GetParameterValue<IIdentWrapper>().VariableName;
    }
}
