using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// Dependency resolver only for elements of type <see cref="IoWiringsFunctionalElement"/>.
    /// </summary>
    internal class IoWiringsDependencyResolver : ContainerDependencyResolver
    {
        #region Construction and destruction

        /// <summary>
        /// Base constructor.
        /// </summary>
        public IoWiringsDependencyResolver(IFunctionalElementFactory feFactory,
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
        /// Unlike most resolvers, this adds the system signature straight into the parent's own
        /// system signature as a part. The parent must implement IFSignatureContentDefinable.
        /// </summary>
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // Resolve signature part of io wirings functional element into parent (Codeblock, FB)
            ((IFSignatureContentDefinable)parentFElement).AddSignaturePart(FSignatureType.SystemSignature, fElement.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
        }
        /// <summary>
        /// The system signature is made only from the child signature list; the wirings element has
        /// no identity part of its own.
        /// </summary>
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // Get 'IFSignatureContentDefinable' interface from fElement. Null possible if cause in fElement.
            IFSignatureContentDefinable definable = fElement as IFSignatureContentDefinable;

            // Resolve system relevant signature list signatures
            definable.AddSignaturePart(FSignatureType.SystemSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
        }

        #endregion
    }
}
