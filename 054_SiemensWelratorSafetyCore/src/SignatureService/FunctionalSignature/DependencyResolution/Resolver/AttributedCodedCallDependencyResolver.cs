namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using Entities;
    using Entities.Components;
    using Entities.Factories;
    using Factories;
    using Calculation.SignatureParts.Factories;
    using Interface.CompileInterface;
    using Interface.FOM;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    /// <summary>
    /// <see cref="AttributedCodedCallDependencyResolver{TSource, TConn}"/> is responsible for resolving functional signature dependencies of attributed coded source element supporting interface parameters.
    /// </summary>
    /// <typeparam name="TSource">Data type of the attributed data source element.</typeparam>
    /// <typeparam name="TConn">Data type of connection between elements.</typeparam>
    internal class AttributedCodedCallDependencyResolver<TSource, TConn> : AttributedCallDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedCodedCallDependencyResolver{TSource, TConn}"/> class.
        /// </summary>
        /// <inheritdoc/>
        public AttributedCodedCallDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Finds the interface member within a block definition.
        /// </summary>
        /// <param name="fElement">Functional element containing called block information.</param>
        /// <param name="blockInterfaceSectionEnum">Interface section of the parameters.</param>
        /// <param name="paramIndex">Interface member by this index will be resolved.</param>
        /// <param name="sectionName">Section name of the resolved interface member.</param>
        /// <returns>Interface member definition.</returns>
        protected override ICompileInterfaceMember FindInterfaceMemberByIndex(IAttributedFunctionalElement<TSource> fElement, BlockInterfaceSectionEnum blockInterfaceSectionEnum, int paramIndex, out string sectionName)
        {
            // The requested section is tried first, so a member there always wins over the static
            // fallback.
            ICompileInterfaceMember member = base.FindInterfaceMemberByIndex(fElement, blockInterfaceSectionEnum, paramIndex, out sectionName);

            //// using STATIC as a FALLBACK for call instruction.
            if (member == null)
            {
                // The static lookup reuses the same index unchanged, and sectionName is
                // overwritten by this second call.
                member = base.FindInterfaceMemberByIndex(fElement, BlockInterfaceSectionEnum.Static, paramIndex, out sectionName);
            }

            return member;
        }

    }
}
