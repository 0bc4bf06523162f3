/*
 * Extends the call resolver so that a parameter index not found in the requested interface section
 * is looked up again, at the same index, in the Static section.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;

#nullable disable
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    internal class AttributedCodedCallDependencyResolver<TSource, TConn> : 
        AttributedCallDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        public AttributedCodedCallDependencyResolver(
            IFunctionalElementFactory feFactory,
            IFSignatureFactory fSignatureFactory,
            IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// The Static retry goes through the base lookup with section Static, so the return-value
        /// shift never applies to it. For example, an output index 2 that maps to Output member 1
        /// falls back to Static member 2, not 1. The second call replaces the section name from the
        /// first. A null from both lookups makes TryGetCalleesParameterInterfaceRefSignature throw
        /// when a called block exists.
        /// </summary>
        protected override ICompileInterfaceMember FindInterfaceMemberByIndex(
            IAttributedFunctionalElement<TSource> fElement,
            BlockInterfaceSectionEnum blockInterfaceSectionEnum,
            int paramIndex,
            out string sectionName)
        {
            ICompileInterfaceMember interfaceMemberByIndex = base.FindInterfaceMemberByIndex(fElement, blockInterfaceSectionEnum, paramIndex, out sectionName);
            if (interfaceMemberByIndex == null)
                interfaceMemberByIndex = base.FindInterfaceMemberByIndex(fElement, BlockInterfaceSectionEnum.Static, paramIndex, out sectionName);
            return interfaceMemberByIndex;
        }
    }
}
