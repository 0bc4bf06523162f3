/*
 * Resolves a block whose compile signature is built from expectation data. The parent references
 * only that compile signature. The element must implement IFECSignatureCalculationDataProvider.
 * Each of its input expectations and each of its output expectations becomes one part, collected
 * into the input and the output expectation compile signature respectively. The compile signature
 * then nests a start value part, the input expectation signature and the output expectation
 * signature, in that order.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using System.Collections.Generic;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature;
    using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;

    internal class CompileSignatureCodeBlockDependencyResolver : BaseDependencyResolver
    {
        public CompileSignatureCodeBlockDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.CompileSignature));
        }

        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            var fsd = fElement as IFSignatureContentDefinable;
            if (fsd != null)
            {
                // The block name serves as the functional identity.
                fsd.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.BlockName, fElement));
                // Inputs are defined before outputs. An element that is not a data provider
                // therefore fails in the input step, before any part is added.
                this.DefineInputExpectationsParts(fsd, fElement);
                this.DefineOutputExpectationsParts(fsd, fElement);
                // Both expectation signatures are filled above, before they are nested here after
                // the start value part.
                fsd.AddSignaturePart(FSignatureType.CompileSignature, this.GetCompileSignatureStartValue(fElement));
                fsd.AddSignaturePart(FSignatureType.CompileSignature, fElement.GetFElementFSignature(FSignatureType.InputExpectationCompileSignature).AsPart());
                fsd.AddSignaturePart(FSignatureType.CompileSignature, fElement.GetFElementFSignature(FSignatureType.OutputExpectationCompileSignature).AsPart());
            }
        }

        /// <summary>
        /// Define the parts of the input expectations.
        /// </summary>
        /// <param name="defElem">The defelem.</param>
        /// <param name="fElement">The f element.</param>
        private void DefineInputExpectationsParts(IFSignatureContentDefinable defElem, IFunctionalElement fElement)
        {
            // Throws FunctionalSignatureException if the element does not provide expectation
            // data.
            var parts = this.GetFSignatureInputParts(fElement);

            // An element with no input expectations adds no parts here, so its input expectation
            // compile signature receives no parts.
            foreach (var part in parts)
            {
                defElem.AddSignaturePart(FSignatureType.InputExpectationCompileSignature, part);
            }
        }

        /// <summary>
        /// Defines the parts of the output expectations.
        /// </summary>
        /// <param name="defElem">The defelem.</param>
        /// <param name="fElement">The fELement.</param>
        private void DefineOutputExpectationsParts(IFSignatureContentDefinable defElem, IFunctionalElement fElement)
        {
            // Uses the same data provider check as the input side, but reads the output
            // expectations.
            var parts = this.GetFSignatureOutputParts(fElement);

            foreach (var part in parts)
            {
                // Each part goes into the output expectation compile signature in the order in
                // which the provider enumerates the expectations.
                defElem.AddSignaturePart(FSignatureType.OutputExpectationCompileSignature, part);
            }
        }

        /// <summary>
        /// Gets the FSignature output parts.
        /// </summary>
        /// <param name="fElement">The fElement.</param>
        /// <returns>Hte list of parts.</returns>
        private IEnumerable<IFSignaturePart> GetFSignatureOutputParts(IFunctionalElement fElement)
        {
            // The provider check is repeated here independently of the input side, so this method
            // can fail on its own when called.
            var dataProvider = fElement as IFECSignatureCalculationDataProvider;
            if (dataProvider is null)
            {
                throw new FunctionalSignatureException("Detected a compilesignaturcodeblock which is not implementing IFECSignatureCalculationDataProvider");
            }

            // A fresh list is built for each call. Parts keep the provider's enumeration order, so
            // three output expectations yield three parts in that order.
            IList<IFSignaturePart> parts = new List<IFSignaturePart>();
            this.CreateAndAddParts(dataProvider.GetOutputExpectations(), fElement, ref parts);

            return parts;
        }

        /// <summary>
        /// Gets the FSignature input parts.
        /// </summary>
        /// <param name="fElement">The fElement.</param>
        /// <returns>Hte list of parts.</returns>
        private IEnumerable<IFSignaturePart> GetFSignatureInputParts(IFunctionalElement fElement)
        {
            var dataProvider = fElement as IFECSignatureCalculationDataProvider;
            if (dataProvider is null)
            {
                throw new FunctionalSignatureException("Detected a compilesignaturcodeblock which is not implementing IFECSignatureCalculationDataProvider");
            }

            // Same construction as for outputs, but fed from the input expectations.
            IList<IFSignaturePart> parts = new List<IFSignaturePart>();
            this.CreateAndAddParts(dataProvider.GetInputExpectations(), fElement, ref parts);

            return parts;
        }

        /// <summary>
        /// Creates the parts from a list of expectations and adds them to the list of parts.
        /// </summary>
        /// <param name="expectationElements">The expectation elements.</param>
        /// <param name="fElement">The f element.</param>
        /// <param name="parts">The parts list to add to.</param>
        private void CreateAndAddParts(IEnumerable<ICodeBlockExpectationDataElement> expectationElements, IFunctionalElement fElement, ref IList<IFSignaturePart> parts)
        {
            // Adds items to the caller's list without replacing the list reference itself. An
            // empty sequence leaves the list unchanged.
            foreach (var expectationElement in expectationElements)
            {
                // Each expectation is passed to the part factory with this element and the
                // constant 0. The same value is used for every part.
                parts.Add(this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.CompileSignatureExpectationData, fElement, expectationElement, 0));
            }
        }

        /// <summary>
        /// Built from the element alone, without any expectation data.
        /// </summary>
        private IFSignaturePart GetCompileSignatureStartValue(IFunctionalElement fElement)
        {
            return this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.CompileSignatureStartValue, fElement);
        }
    }
}
