namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using Entities;
    using Entities.Factories;
    using Factories;
    using Calculation.SignatureParts.Factories;
    using System;
    using System.Collections.Generic;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    /// <summary>
    /// <see cref="AttributedCommBlockCallDependencyResolver<TSource, TConn>"/> is responsible for resolving functional signature dependencies of attributed communication configuration block source element supporting interface parameters.
    /// </summary>
    /// <typeparam name="TSource">Data type of the attributed data source element.</typeparam>
    /// <typeparam name="TConn">Data type of connection between elements.</typeparam>
    internal class AttributedCommBlockCallDependencyResolver<TSource, TConn> : AttributedCallDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedCommBlockCallDependencyResolver<TSource, TConn>"/> class.
        /// </summary>
        /// <inheritdoc/>
        public AttributedCommBlockCallDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Resolves signature dependencies for outputs for the <see cref="AttributedCommBlockCallDependencyResolver<TSource, TConn>"/> instance.
        /// </summary>
        /// <param name="fElement">Functional element instance. <see cref="IAttributedFunctionalElement{TSource}"/>.</param>
        /// <inheritdoc/>
        protected override void AttributedResolveOutputs(IAttributedFunctionalElement<TSource> fElement)
        {
            // Communication blocks have no ConnectionBack, so don't try to resolve outputs.
            // Will throw InvalidCastException otherwise.
        }

        /// <summary>
        /// Resolves signature dependencies for input/output for the <see cref="AttributedCommBlockCallDependencyResolver<TSource, TConn>"/> instance.
        /// </summary>
        /// <inheritdoc/>
        protected override void AttributedResolveInOuts()
        {
            // Commmunication blocks have no Inout
        }

        /// <summary>
        /// Resolves signature dependencies for inputs for the <see cref="AttributedCommBlockCallDependencyResolver<TSource, TConn>"/> instance.
        /// </summary>
        /// <param name="fElement">Functional element instance. <see cref="IAttributedFunctionalElement{TSource}"/>.</param>
        /// <inheritdoc/>
        protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
            // Validated before SourceData is read.
            if (fElement == null)
            {
                throw new ArgumentNullException("fElement");
            }

            // Input parameters of Comm Block Call instructions can be connected via input & output
            this.ResolveInputs(fElement, fElement.SourceData.Inputs);
            // Outputs are resolved here, inside the input step, because AttributedResolveOutputs
            // is overridden to do nothing for communication blocks.
            this.ResolveOutputs(fElement, fElement.SourceData.Outputs); 
        }
        
        /// <summary>
        /// Resolves signature dependencies for inputs for the <see cref="AttributedCommBlockCallDependencyResolver<TSource, TConn>"/> instance.
        /// </summary>
        /// <param name="fElement">Functional element instance. <see cref="IAttributedFunctionalElement{TSource}"/>.</param>
        /// <param name="parameters">Parameters (Inputs or Outputs).</param>
        private void ResolveInputs(IAttributedFunctionalElement<TSource> fElement, IEnumerable<TConn> parameters)
        {
            // The EN slot only shifts the index to -1 when the source is also an IFNodeInfo; other
            // sources start at 0 even when EN is present.
            int connectedInputParameterIndex = fElement.SourceData.CallHasEn && fElement.SourceData is Entities.Components.IFNodeInfo ? -1 : 0;

            this.ResolveParameter(fElement, parameters, connectedInputParameterIndex, BlockInterfaceSectionEnum.Input, resolveAsOutput: false);
        }

        /// <summary>
        /// Resolves signature dependencies for outputs for the <see cref="AttributedCommBlockCallDependencyResolver<TSource, TConn>"/> instance.
        /// </summary>
        /// <param name="fElement">Functional element instance. <see cref="IAttributedFunctionalElement{TSource}"/>.</param>
        /// <param name="parameters">Parameters (Inputs or Outputs).</param>
        private void ResolveOutputs(IAttributedFunctionalElement<TSource> fElement, IEnumerable<TConn> parameters)
        {
            // Matches the base output rule: a potentially routable output takes index 0.
            int connectedInputParameterIndex = fElement.SourceData.HasPotentialRoutableOutput ? 1 : 0;

            this.ResolveParameter(fElement, parameters, connectedInputParameterIndex, BlockInterfaceSectionEnum.Output, resolveAsOutput: true);
        }

        /// <summary>
        /// Resolves signature dependencies for inputs for the <see cref="AttributedCommBlockCallDependencyResolver<TSource, TConn>"/> instance.
        /// </summary>
        /// <param name="fElement">Functional element instance. <see cref="IAttributedFunctionalElement{TSource}"/>.</param>
        /// <param name="parameters">Parameters (Inputs or Outputs).</param>
        /// <param name="connectedInputParameterIndex">Connected Input Parameter Index (HACK for RTM5).</param>
        /// <param name="blockInterfaceSectionEnum">Interface section of the parameters.</param>
        /// <param name="resolveAsOutput">True, if parameters shall be resolved as output.</param>
        private void ResolveParameter(IAttributedFunctionalElement<TSource> fElement, IEnumerable<TConn> parameters, int connectedInputParameterIndex, BlockInterfaceSectionEnum blockInterfaceSectionEnum, bool resolveAsOutput)
        {
            foreach (TConn inputParameter in parameters)
            {
                IAttributedFunctionalElement<TSource> inputTargetFElement = (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(inputParameter);
                // Missing or unconnected targets are skipped, but the index still advances so
                // later parameters stay aligned.
                if (inputTargetFElement != null && !(inputTargetFElement is IUnconnectedParameterBased))
                {
                    //// not referenced for unconnected parameters.
                    if (resolveAsOutput)
                    {
                        // Outputs make the target reference this call, and inputs make this call
                        // reference the target, as in the base class.
                        inputTargetFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
                    }
                    else
                    {
                        //// connected inputs can have parameter-infos.
                        fElement.AddReferencedSignature(inputTargetFElement.GetFElementFSignature(FSignatureType.ElementSignature));
                    }

                    // Parameter-info targets use the original section and index stored with the
                    // parameter instead of the running index. Without additional info they add no
                    // interface part.
                    if (inputTargetFElement.SourceData is Entities.Components.IFParameterInfo)
                    {
                        // The cast assumes that TConn values with a parameter-info target are
                        // coded interface parameters; otherwise it throws.
                        Interface.Trees.Coded.IInterfaceParameter inputParameterFromSource = (Interface.Trees.Coded.IInterfaceParameter)inputParameter;

                        if (inputParameterFromSource.HasAdditionalParameterInfo)
                        {
                            this.AddCalleesParameterInterfaceRefSignature(fElement, this.FeFactory.GetBlockInterfaceAccessor().GetBlockInterfaceSectionEnum(inputParameterFromSource.AdditionalParameterInfo.OriginalSection), inputParameterFromSource.AdditionalParameterInfo.OriginalSectionIndex);
                        }
                    }
                    else
                    {
                        this.AddCalleesParameterInterfaceRefSignature(fElement, blockInterfaceSectionEnum, connectedInputParameterIndex);
                    }
                }

                // Incremented for every parameter, including the ones resolved through parameter
                // infos.
                connectedInputParameterIndex++;
            }
        }
    }
}
