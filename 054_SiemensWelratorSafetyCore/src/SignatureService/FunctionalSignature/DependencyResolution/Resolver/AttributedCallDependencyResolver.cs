namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using System;
    using System.Collections.Generic;
    using Calculation;
    using Entities;
    using Entities.Components;
    using Entities.Factories;
    using Factories;
    using Calculation.SignatureParts;
    using Calculation.SignatureParts.Factories;
    using Interface.FOM;
    using Interface.CompileInterface;
    using Interface.FOM.FBlockExtensions;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    /// <summary>
    /// <see cref="AttributedCallDependencyResolver{TSource, TConn}"/> is responsible for resolving functional signature dependencies of attributed source elements supporting interface parameters.
    /// </summary>
    /// <typeparam name="TSource">Data type of the attributed data source element.</typeparam>
    /// <typeparam name="TConn">Data type of connection between elements.</typeparam>
    internal class AttributedCallDependencyResolver<TSource, TConn> : AttributedMacroDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedCallDependencyResolver<TSource, TConn>"/> class.
        /// </summary>
        /// <inheritdoc/>
        public AttributedCallDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// Resolves signature dependencies for inputs for the <see cref="AttributedCallDependencyResolver<TSource, TConn>"/> instance.
        /// </summary>
        /// <param name="fElement">Functional element instance. <see cref="IAttributedFunctionalElement{TSource}"/>.</param>
        /// <inheritdoc/>
        protected override void AttributedResolveInputs(IAttributedFunctionalElement<TSource> fElement)
        {
            // The null check must come before SourceData is read to set the start index.
            if (fElement == null)
            {
                throw new ArgumentNullException("fElement");
            }

            // Start input index with -1 if EN exists.
            int paramIndex = fElement.SourceData.CallHasEn ? -1 : 0;

            // paramIndex advances for every input, connected or not, so it stays aligned with the
            // callee's interface order. With EN present, the EN connection takes index -1 and the
            // first real input gets 0.
            foreach (TConn inputParameter in fElement.SourceData.Connections.Inputs)
            {
                IAttributedFunctionalElement<TSource> inputTargetFElement = (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(inputParameter);
                // Unconnected parameters and missing targets add no reference and no
                // interface-member part, but they still use up an index.
                if (inputTargetFElement != null && !(inputTargetFElement is IUnconnectedParameterBased))
                {
                    //// not referenced for unconnected parameters.
                    fElement.AddReferencedSignature(inputTargetFElement.GetFElementFSignature(FSignatureType.ElementSignature));

                    // Each connected input adds the callee's matching interface member to the call
                    // signature; this throws if the called block lacks that index.
                    this.AddCalleesParameterInterfaceRefSignature(fElement, BlockInterfaceSectionEnum.Input, paramIndex);
                }

                paramIndex++;
            }
        }

        /// <summary>
        /// Defines signature contents for the <see cref="AttributedCallDependencyResolver<TSource, TConn>"/> instance.
        /// </summary>
        /// <param name="fElement">Functional element instance. <see cref="IAttributedFunctionalElement{TSource}"/>.</param>
        /// <inheritdoc/>
        protected override void AttributedDefineSignatureContents(IAttributedFunctionalElement<TSource> fElement)
        {
            // Non-definable elements get no content at all.
            IFSignatureContentDefinable contentDefinableFElement = fElement as IFSignatureContentDefinable;

            if (contentDefinableFElement != null)
            {
                // Own Blockname including Parameter Count & Interface Parameters
                contentDefinableFElement.AddIdentityPart(IdentityType.Functionaldentity, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.MacroFunctionalSignature, fElement));
                
                // Macros don't use the system signature, so just pass the identity of the functionalidentity.
                contentDefinableFElement.AddIdentityPart(IdentityType.SystemIdentity, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.MacroVersionGuid, fElement));
                // The identificator is built from the identity value, which is why both identity
                // parts are added first.
                contentDefinableFElement.AddSignaturePart(FSignatureType.Identificator, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));

                contentDefinableFElement.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));

                contentDefinableFElement.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
                contentDefinableFElement.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));

                // The call signature becomes a part of the element signature. Parameter interface
                // refs are appended to the call signature later, during input and output
                // resolution, and they reach this element through that shared part.
                contentDefinableFElement.AddSignaturePart(FSignatureType.ElementSignature, fElement.GetFElementFSignature(FSignatureType.CallSignature).AsPart());
            }
        }

        /// <summary>
        /// Resolves signature dependencies for outputs for the <see cref="AttributedCallDependencyResolver<TSource, TConn>"/> instance.
        /// </summary>
        /// <param name="fElement">Functional element instance. <see cref="IAttributedFunctionalElement{TSource}"/>.</param>
        /// <param name="parameters">Collection of parameters (Inputs or Outputs).</param>
        /// <param name="blockInterfaceSectionEnum">Interface section of the parameters.</param>
        /// <inheritdoc/>
        protected override void ResolveAsOutputs(IAttributedFunctionalElement<TSource> fElement, IEnumerable<TConn> parameters, BlockInterfaceSectionEnum blockInterfaceSectionEnum)
        {
            // Both arguments are required; null throws before any reference is added.
            if (fElement == null)
            {
                throw new ArgumentNullException("fElement");
            }

            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // Hack for RTM5 Coded Blocks:
            int paramIndex = fElement.SourceData.HasPotentialRoutableOutput ? 1 : 0;

            // A potentially routable output occupies index 0, so connected outputs start at 1. The
            // index still advances for unconnected outputs.
            foreach (TConn targetParameter in parameters)
            {
                IAttributedFunctionalElement<TSource> targetFElement = (IAttributedFunctionalElement<TSource>)((IParameterTargetsResolver<TConn>)fElement.SourceData).GetFunctionalElementByParameter(targetParameter);
                // For outputs the direction is reversed: the target references this element's
                // signature, not the other way round.
                if (targetFElement != null && !(targetFElement is IUnconnectedParameterBased))
                {
                    //// not referenced for unconnected parameters.
                    targetFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));

                    this.AddCalleesParameterInterfaceRefSignature(fElement, blockInterfaceSectionEnum, paramIndex);
                }

                paramIndex++;
            }
        }

        /// <summary>
        /// Adds signature information from callees parameter interface references.
        /// </summary>
        /// <param name="fElement">Functional element containing called block information.</param>
        /// <param name="blockInterfaceSectionEnum">Interface section of the parameters.</param>
        /// <param name="paramIndex">Interface member by this index will be resolved.</param>
        protected void AddCalleesParameterInterfaceRefSignature(IAttributedFunctionalElement<TSource> fElement, BlockInterfaceSectionEnum blockInterfaceSectionEnum, int paramIndex)
        {
            string sectionName = string.Empty;
            // sectionName stays empty unless the lookup sets it; an empty name is replaced further
            // down by the member's own section.
            ICompileInterfaceMember member = this.FindInterfaceMemberByIndex(fElement, blockInterfaceSectionEnum, paramIndex, out sectionName);
            
            IOfflineBlockBase calledBlock = fElement.SourceData.CalledBlock;
            // Without a called block nothing is added, even when no member was found.
            if (calledBlock != null)
            {
                if (member == null)
                {
                    // A missing member for a known callee is treated as an error instead of being
                    // skipped, so the signature never silently omits a parameter.
                    throw new FunctionalSignatureException(string.Format("Could not find interface member with index {0} in section {1} of block {2}", paramIndex, blockInterfaceSectionEnum, calledBlock.Name));
                }

                if (string.IsNullOrEmpty(sectionName))
                {
                    // This assumes every found member also implements IInterfaceMember.
                    sectionName = member.Section.ToString();
                }

                // A negative paramIndex, such as -1 for EN, wraps to a very large uint in this
                // cast.
                IFSignaturePart parameterInterfaceReferenceRepresentation = this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NamedValueParameterInterfaceReferenceSignature, fElement, sectionName, (uint)paramIndex);

                fElement.GetFElementFSignature(FSignatureType.CallSignature).AsPart().AddSignaturePart(parameterInterfaceReferenceRepresentation);
            }
        }

        /// <summary>
        /// Finds the interface member within a block definition.
        /// </summary>
        /// <param name="fElement">Functional element containing called block information.</param>
        /// <param name="blockInterfaceSectionEnum">Interface section of the parameters.</param>
        /// <param name="paramIndex">Interface member by this index will be resolved.</param>
        /// <param name="sectionName">Section name of the resolved interface member.</param>
        /// <returns>Interface member definition.</returns>
        protected virtual ICompileInterfaceMember FindInterfaceMemberByIndex(IAttributedFunctionalElement<TSource> fElement, BlockInterfaceSectionEnum blockInterfaceSectionEnum, int paramIndex, out string sectionName)
        {
            // The out value must be set on every path; an empty string tells the caller to derive
            // the name itself.
            sectionName = string.Empty;
            ICompileInterfaceMember member = null;
            IOfflineBlockBase calledBlock = fElement.SourceData.CalledBlock;

            IFBlock fBlock = calledBlock as IFBlock;
            if (fBlock != null)
            {
                int offset = 0;
                // For a non-plain call to a plain block with a typed return value, output index 0
                // is the return value. The following outputs shift down by one. Example: output
                // paramIndex 2 reads Output member 1.
                if (!((ICallIdentDataAccess)fElement.SourceData.IdentDataAccess).IsPlainFBCall && blockInterfaceSectionEnum == BlockInterfaceSectionEnum.Output && this.FeFactory.GetBlockInterfaceAccessor().HasBlockReturnValueWithDataType(fBlock) && fBlock.FBlockExtension is IFPlainBlock)
                {
                    if (paramIndex == 0)
                    {
                        member = this.FeFactory.GetBlockInterfaceAccessor().GetDataMemberByIndex(fBlock.CompileInterface, BlockInterfaceSectionEnum.Return, 0);
                        sectionName = Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Return.ToString();
                    }
                    else
                    {
                        offset = 1;
                    }
                }

                // Falls through to the normal section lookup when there is no return-value
                // mapping, or when index 0 found no return member.
                if (member == null)
                {
                    member = this.FeFactory.GetBlockInterfaceAccessor().GetDataMemberByIndex(fBlock.CompileInterface, blockInterfaceSectionEnum, paramIndex - offset);
                }
            }

            // Non-FBlock callees, and FBlocks whose lookup failed, are looked up directly in the
            // called block's compile interface with no offset.
            if (member == null && calledBlock != null)
            {
                int offset = 0;

               member = this.FeFactory.GetBlockInterfaceAccessor().GetDataMemberByIndex(calledBlock.CompileInterface, blockInterfaceSectionEnum, paramIndex - offset);
            }

            return member;
        }
    }
}
