using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolver only for elements of type <see cref="SystemBlocksFunctionalElement"/>.
    /// </summary>
    internal class SystemBlocksDependencyResolver : ContainerDependencyResolver
    {
        #region Construction and destruction

        /// <summary>
        /// Base constructor.
        /// </summary>
        public SystemBlocksDependencyResolver(IFunctionalElementFactory feFactory,
                                              IFSignatureFactory fSignatureFactory,
                                              IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory,
                   fSignatureFactory,
                   fSignaturePartFactory)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// One system identity part is added per child, in the order of Children. With no children
        /// the system signature gets no parts.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            IFSignatureContentDefinable definable = fElement as IFSignatureContentDefinable;

            // SystemBlocksFunctionalElements are containers for global referenced system blocks
            // that do not have any functionally relevant wirings and/or operating parameters. Hence, use only
            // ident value for these blocks in signature without any dependency resolution.
            if (definable != null)
            {
                // Resolve call only system blocks ident values
                foreach (IFunctionalElement child in ((IContainerFunctionalElement)fElement).Children)
                {
                    // The part is computed from the child, not from the container, so renaming or
                    // swapping a system block changes the signature.
                    definable.AddSignaturePart(FSignatureType.SystemSignature,
                                               FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SystemIdentityValue, child));
                }
            }
        }
        /// <summary>
        /// Leaving out the base call means children are never resolved themselves. Only their
        /// system identity values count; changes elsewhere in a child do not change this signature.
        /// </summary>
        public override void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            // Do nothing because there is no dependency resolution defined for call only system blocks
            // All ident values are resolved into parent signature.
        }
        #endregion
    }
}
