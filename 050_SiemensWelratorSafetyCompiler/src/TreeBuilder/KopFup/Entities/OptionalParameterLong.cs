/*
 * Optional parameter holding a long value, taken either from a wired constant or from the called
 * block's interface member. It keeps the constant's ident when there is one. The display text is
 * taken from the constant's own StringValue if present, otherwise from the number itself; this is
 * the only type here that passes true to InitializeStaticValues.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class OptionalParameterLong : OptionalParameterBase<long>
    {
        /// <summary>
        /// Null when the value came from the block interface instead of a wired constant pin.
        /// </summary>
        private readonly IConstantWrapper m_ConstantWrapper;
        public OptionalParameterLong(IFRuntimegroup usedInFRuntimegroup, OptionalParameterType parameterType, long parameterValue, IConstantWrapper constantWrapper, IOfflineBlockBase parentBlock, int networkIdOfUsage, IFNode callNode) 
            : base(usedInFRuntimegroup, parameterType, parameterValue, parentBlock, networkIdOfUsage, callNode)
        {
            m_ConstantWrapper = constantWrapper;
            // The constant's own text is preferred; without a constant, a value of 5 is shown as
            // "5".
            InitializeStaticValues(constantWrapper?.StringValue ?? DisplayValue, true);
        }

        public override string DisplayValue => m_TypedOptionalParameterValue.ToString();

        public override bool HasIdent => m_ConstantWrapper != null;

        /// <summary>
        /// Returns the constant ident cast to the requested type; HasIdent tells callers whether
        /// one exists, since otherwise the wrapper is null.
        /// </summary>
        protected override TIdent OnGetIdent<TIdent>()
        {
            return (TIdent)m_ConstantWrapper;
        }
    }
}
