/*
 * Optional parameter whose value is a simple-access ident, shown by its AbsDispString. The display
 * text is computed in the constructor, which must run after the base constructor has stored the
 * ident that DisplayValue reads.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class OptionalParameterSimpleAccess : OptionalParameterBase<ISimpleAccessWrapper>
    {
        public OptionalParameterSimpleAccess(IFRuntimegroup usedInFRuntimegroup, OptionalParameterType parameterType, ISimpleAccessWrapper parameterValue, IOfflineBlockBase parentBlock, int networkIdOfUsage,IFNode callNode)
            : base(usedInFRuntimegroup, parameterType, parameterValue, parentBlock, networkIdOfUsage,callNode)
        {
            InitializeStaticValues(DisplayValue, false);
        }

        public override string DisplayValue => GetParameterValue<ISimpleAccessWrapper>().AbsDispString;
    }
}
