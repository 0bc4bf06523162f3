/*
 * Resolves tab operands, elements that stand in for another functional element through
 * ISubstitute. Resolving inputs records the connected input element as the substituted element.
 * Defining contents then builds the operand's signature from macro identity parts, its negation
 * property and the substituted element's element signature. AttributedDefineSignatureContents
 * reads SubstitutedElement, which this class assigns only in AttributedResolveInputs, so inputs
 * must be resolved before contents are defined.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Source;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.TabOperand;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories.FENodeModel.Substitute;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    /// <summary>
    ///   Resolves tab operand dependencies
    /// </summary>
    internal class AttributedTabOperandDependencyResolver<TSource, TConn> : AttributedBaseDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {

        public AttributedTabOperandDependencyResolver(IFunctionalElementFactory feFactory,
            IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory) :
            base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null)
            {
                throw new ArgumentNullException(@"fElement");
            }

            // Each input overwrites SubstitutedElement, so with two inputs the second one's
            // element is kept, and with no inputs nothing is assigned here at all.
            foreach (TConn input in fElement.SourceData.Connections.Inputs)
            {
                var inFElement = (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(input);
                // An unresolvable input throws FunctionalSignatureCalculationException rather than
                // leaving the substitute unset.
                if (inFElement == null)
                {
                    throw new FunctionalSignatureCalculationException("FunctionalElement for specified input was not found");
                }
                ((ISubstitute)fElement).SubstitutedElement = inFElement;
            }
        }

        protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            var localFElement = fElement as IFSignatureContentDefinable;
            if (localFElement != null)
            {
                // The identity comes from macro data: the macro functional signature serves as
                // functional identity and the macro version GUID as system identity.
                localFElement.AddIdentityPart(IdentityType.Functionaldentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.MacroFunctionalSignature, fElement));
                localFElement.AddIdentityPart(IdentityType.SystemIdentity, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.MacroVersionGuid, fElement));
                localFElement.AddSignaturePart(FSignatureType.ElementSignature, FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
                // The substituted element's own element signature is embedded as one part, so a
                // change in that element also changes this operand's signature.
                localFElement.AddSignaturePart(FSignatureType.ElementSignature, ((ISubstitute)fElement).SubstitutedElement.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
            }
        }
    }
}
