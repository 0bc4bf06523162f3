/*
 * Resolves dependencies for a call element whose inputs and outputs are both handled from the
 * input hook, while the output and in-out hooks stay empty. Its private ResolveInputs and
 * ResolveOutputs loop over connections the same way as the base class, each keeping a running
 * parameter index for the inherited TryGetCalleesParameterInterfaceRefSignature. They differ in
 * their own index start rules, and outputs always use the Output section instead of one given by a
 * caller. Signature contents match the base call resolver, with a null check added.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using System;
using System.Collections.Generic;

#nullable disable
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    internal class AttributedCommBlockCallDependencyResolver<TSource, TConn> : 
        AttributedCallDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        public AttributedCommBlockCallDependencyResolver(
            IFunctionalElementFactory feFactory,
            IFSignatureFactory fSignatureFactory,
            IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Left empty; outputs are resolved from AttributedResolveInputs instead.
        /// </summary>
        protected override void AttributedResolveOutputs(
            IAttributedFunctionalElement<TSource> fElement)
        {
        }

        /// <summary>
        /// Left empty, so this element adds no references for in-out parameters.
        /// </summary>
        protected override void AttributedResolveInOuts()
        {
        }

        /// <summary>
        /// Inputs are resolved before outputs. Both connection lists are read through
        /// ISourceElementConnections&lt;TConn&gt;, which TSource is constrained to implement, so
        /// these casts cannot fail.
        /// </summary>
        protected override void AttributedResolveInputs(
            IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null)
                throw new ArgumentNullException(nameof(fElement));
            this.ResolveInputs(fElement, ((ISourceElementConnections<TConn>) fElement.SourceData).Inputs);
            this.ResolveOutputs(fElement, ((ISourceElementConnections<TConn>) fElement.SourceData).Outputs);
        }

        protected override void AttributedDefineSignatureContents(
            IAttributedFunctionalElement<TSource> fElement)
        {
            // Unlike the base version, this throws on a null element before the pattern match.
            if (fElement == null)
                throw new ArgumentNullException(nameof(fElement));
            if (!(fElement is IFSignatureContentDefinable signatureContentDefinable))
                return;
            signatureContentDefinable.AddSignaturePart(FSignatureType.Identificator, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
            signatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
            signatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
            signatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
        }

        /// <summary>
        /// This element references each connected source, together with the interface reference
        /// signature of the matching Input parameter.
        /// </summary>
        private void ResolveInputs(IAttributedFunctionalElement<TSource> fElement, IEnumerable<TConn> parameters)
        {
            // The -1 start needs both CallHasEn and a source that is IFNodeInfo; without
            // IFNodeInfo, the first input maps to interface input member 0 even when CallHasEn is
            // set.
            int paramIndex = fElement.SourceData.CallHasEn && fElement.SourceData is IFNodeInfo ? -1 : 0;
            foreach (TConn parameter in parameters)
            {
                IAttributedFunctionalElement<TSource> functionalElement = (IAttributedFunctionalElement<TSource>) ((IParameterTargetsResolver<TConn>) fElement.SourceData).GetFunctionalElementByParameter(parameter);
                // Skipped targets still advance the index below, keeping later positions aligned
                // with the interface.
                if (functionalElement != null && !(functionalElement is IUnconnectedParameterBased))
                {
                    fElement.AddReferencedSignature(functionalElement.GetFElementFSignature(FSignatureType.ElementSignature));
                    IFSignatureProvider signatureProvider;
                    if (this.TryGetCalleesParameterInterfaceRefSignature(fElement, BlockInterfaceSectionEnum.Input, paramIndex, out signatureProvider))
                        fElement.AddReferencedSignature(signatureProvider);
                }
                ++paramIndex;
            }
        }

        /// <summary>
        /// Connected targets reference this element's element signature, and the element itself
        /// gets the Output section reference signature for each position.
        /// </summary>
        private void ResolveOutputs(IAttributedFunctionalElement<TSource> fElement, IEnumerable<TConn> parameters)
        {
            // With HasPotentialRoutableOutput set, the first output gets index 1; the inherited
            // lookup maps that to Output member 0 when index 0 is taken by a return value.
            int paramIndex = fElement.SourceData.HasPotentialRoutableOutput ? 1 : 0;
            foreach (TConn parameter in parameters)
            {
                IAttributedFunctionalElement<TSource> functionalElement = (IAttributedFunctionalElement<TSource>) ((IParameterTargetsResolver<TConn>) fElement.SourceData).GetFunctionalElementByParameter(parameter);
                if (functionalElement != null && !(functionalElement is IUnconnectedParameterBased))
                {
                    functionalElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
                    IFSignatureProvider signatureProvider;
                    // The section is fixed to Output, so the virtual ResolveAsOutputs and its
                    // section argument play no part on this path.
                    if (this.TryGetCalleesParameterInterfaceRefSignature(fElement, BlockInterfaceSectionEnum.Output, paramIndex, out signatureProvider))
                        fElement.AddReferencedSignature(signatureProvider);
                }
                ++paramIndex;
            }
        }
    }
}
