/*
 * Optional parameter whose value is an interface-access ident, shown by its variable name. The
 * display text is taken in the constructor, once the base constructor has stored the ident.
 */
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class OptionalParameterInterfaceAccess : OptionalParameterBase<IInterfaceAccessWrapper>
    {
        public OptionalParameterInterfaceAccess(IFRuntimegroup usedInFRuntimegroup, OptionalParameterType parameterType, IInterfaceAccessWrapper ident, IOfflineBlockBase parentBlock, int networkIdOfUsage,IFNode callNode)
            : base(usedInFRuntimegroup, parameterType, ident, parentBlock, networkIdOfUsage,callNode)
        {
            InitializeStaticValues(DisplayValue, false);
        }

        /// <summary>
        /// The stored value is read through the general IIdentWrapper view, so only VariableName is
        /// needed for display.
        /// </summary>
        public override string DisplayValue => GetParameterValue<IIdentWrapper>().VariableName;
    }
}
