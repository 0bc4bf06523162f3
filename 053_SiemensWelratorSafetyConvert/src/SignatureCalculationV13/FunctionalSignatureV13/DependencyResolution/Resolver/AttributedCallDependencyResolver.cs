/*
 * Resolves signature dependencies of call elements by walking their input and output connections.
 * Each connected element's signature is linked to the call, and so is a reference signature for
 * the matching parameter of the called block's interface. Both resolve methods keep a running
 * parameter index per connection, with a start value set by CallHasEn or
 * HasPotentialRoutableOutput, and pass it to TryGetCalleesParameterInterfaceRefSignature. That
 * method maps the index to a compile interface member through the virtual
 * FindInterfaceMemberByIndex and builds the reference signature from the section name and index.
 * AttributedDefineSignatureContents fixes which parts make up the call's identificator and element
 * signature.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System;
using System.Collections.Generic;

#nullable disable
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.DependencyResolution.Resolver
{
    /// <summary>
    /// Subclasses change how a parameter index maps to an interface member by overriding
    /// FindInterfaceMemberByIndex, which this class only calls through
    /// TryGetCalleesParameterInterfaceRefSignature.
    /// </summary>
    internal class AttributedCallDependencyResolver<TSource, TConn> : 
        AttributedMacroDependencyResolver<TSource, TConn>
        where TSource : class, ISourceElement, ISourceElementConnections<TConn>
    {
        public AttributedCallDependencyResolver(
            IFunctionalElementFactory feFactory,
            IFSignatureFactory fSignatureFactory,
            IFSignaturePartFactory fSignaturePartFactory)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
        }

        /// <summary>
        /// The call references each connected input's element signature. When a called block
        /// exists, it also references the interface reference signature of the matching Input
        /// parameter.
        /// </summary>
        protected override void AttributedResolveInputs(
            IAttributedFunctionalElement<TSource> fElement)
        {
            if (fElement == null)
                throw new ArgumentNullException(nameof(fElement));
            // With CallHasEn set, the first connection gets index -1, so three inputs get indices
            // -1, 0 and 1 and interface input member 0 lines up with the second connection;
            // otherwise counting starts at 0.
            int paramIndex = fElement.SourceData.CallHasEn ? -1 : 0;
            foreach (TConn input in fElement.SourceData.Connections.Inputs)
            {
                // SourceData must implement IParameterTargetsResolver<TConn>, and a non-null
                // element found must be an IAttributedFunctionalElement<TSource>, or these casts
                // throw.
                IAttributedFunctionalElement<TSource> functionalElement = (IAttributedFunctionalElement<TSource>) ((IParameterTargetsResolver<TConn>) fElement.SourceData).GetFunctionalElementByParameter(input);
                // Null targets and unconnected-parameter targets add no references, but the index
                // still advances below, so later connections keep their interface positions.
                if (functionalElement != null && !(functionalElement is IUnconnectedParameterBased))
                {
                    fElement.AddReferencedSignature(functionalElement.GetFElementFSignature(FSignatureType.ElementSignature));
                    IFSignatureProvider signatureProvider;
                    // A false result means the call has no CalledBlock, and then only the source's
                    // element signature is referenced.
                    if (this.TryGetCalleesParameterInterfaceRefSignature(fElement, BlockInterfaceSectionEnum.Input, paramIndex, out signatureProvider))
                        fElement.AddReferencedSignature(signatureProvider);
                }
                ++paramIndex;
            }
        }

        /// <summary>
        /// No null check is made here; a null element fails the pattern match and the method simply
        /// returns, as it does for any element that is not IFSignatureContentDefinable.
        /// </summary>
        protected override void AttributedDefineSignatureContents(
            IAttributedFunctionalElement<TSource> fElement)
        {
            if (!(fElement is IFSignatureContentDefinable signatureContentDefinable))
                return;
            signatureContentDefinable.AddSignaturePart(FSignatureType.Identificator, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
            // The identificator holds only the identity value, while the element signature gets
            // negation, signature list and identity parts in this call order.
            signatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.NegationProperty, fElement));
            signatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.SignatureList, fElement));
            signatureContentDefinable.AddSignaturePart(FSignatureType.ElementSignature, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.IdentityValue, fElement));
        }

        /// <summary>
        /// The link runs the other way here: each connected target references this call's element
        /// signature. The interface reference signature of the output parameter is still added to
        /// the call itself, in the section the caller passes in.
        /// </summary>
        protected override void ResolveAsOutputs(
            IAttributedFunctionalElement<TSource> fElement,
            IEnumerable<TConn> parameters,
            BlockInterfaceSectionEnum blockInterfaceSectionEnum)
        {
            if (fElement == null)
                throw new ArgumentNullException(nameof(fElement));
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));
            // Starting at 1 when HasPotentialRoutableOutput is set leaves index 0 free; in
            // FindInterfaceMemberByIndex, Output index 0 can stand for the return value, and index
            // 1 then maps to output member 0.
            int paramIndex = fElement.SourceData.HasPotentialRoutableOutput ? 1 : 0;
            foreach (TConn parameter in parameters)
            {
                IAttributedFunctionalElement<TSource> functionalElement = (IAttributedFunctionalElement<TSource>) ((IParameterTargetsResolver<TConn>) fElement.SourceData).GetFunctionalElementByParameter(parameter);
                if (functionalElement != null && !(functionalElement is IUnconnectedParameterBased))
                {
                    functionalElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
                    IFSignatureProvider signatureProvider;
                    if (this.TryGetCalleesParameterInterfaceRefSignature(fElement, blockInterfaceSectionEnum, paramIndex, out signatureProvider))
                        fElement.AddReferencedSignature(signatureProvider);
                }
                ++paramIndex;
            }
        }

        /// <summary>
        /// Returns false with a null provider only when the element has no CalledBlock. With a
        /// called block, a missing interface member or a null signature from the factory throws
        /// FunctionalSignatureException rather than returning false.
        /// </summary>
        protected bool TryGetCalleesParameterInterfaceRefSignature(
            IAttributedFunctionalElement<TSource> fElement,
            BlockInterfaceSectionEnum blockInterfaceSectionEnum,
            int paramIndex,
            out IFSignatureProvider signatureProvider)
        {
            signatureProvider = (IFSignatureProvider) null;
            string sectionName = string.Empty;
            // The lookup runs before the CalledBlock check; FindInterfaceMemberByIndex itself
            // returns null and an empty section name when there is no called block.
            Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember interfaceMemberByIndex = this.FindInterfaceMemberByIndex(fElement, blockInterfaceSectionEnum, paramIndex, out sectionName);
            IFBlock calledBlock = fElement.SourceData.CalledBlock;
            if (calledBlock != null)
            {
                if (interfaceMemberByIndex == null)
                    throw new FunctionalSignatureException(string.Format("Could not find interface member with index {0} in section {1} of block {2}", (object) paramIndex, (object) blockInterfaceSectionEnum, (object) calledBlock.Name));
                // An empty name means the lookup chose no section, so the member's own Section is
                // used; in this class, only the return-value case sets a name.
                if (string.IsNullOrEmpty(sectionName))
                    sectionName = interfaceMemberByIndex.Section.ToString();
                IFSignature fsignature = this.FSignatureFactory.CreateForCalleesParameterReference(fElement, sectionName, (uint) paramIndex);
                if (fsignature == null)
                    throw new FunctionalSignatureException("Could not find interfaceref for parameter of usercall of block: " + fElement.Name);
                signatureProvider = (IFSignatureProvider) fsignature;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a parameter index to a member of the called block's compile interface, and returns
        /// null with an empty section name when there is no called block.
        /// </summary>
        protected virtual Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember FindInterfaceMemberByIndex(
            IAttributedFunctionalElement<TSource> fElement,
            BlockInterfaceSectionEnum blockInterfaceSectionEnum,
            int paramIndex,
            out string sectionName)
        {
            sectionName = string.Empty;
            Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember dataMemberByIndex = (Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember) null;
            IFBlock calledBlock = fElement.SourceData.CalledBlock;
            if (calledBlock != null)
            {
                int indexOffset = 0;
                // The return value takes Output index 0 only when all four conditions hold: the
                // call is not a plain FB call, the section is Output, the called block has a
                // return value with a data type, and its extension is an IFPlainBlock.
                if (!((ICallIdentDataAccess) fElement.SourceData.IdentDataAccess).IsPlainFBCall && blockInterfaceSectionEnum == BlockInterfaceSectionEnum.Output && this.FeFactory.GetBlockInterfaceAccessor().HasBlockReturnValueWithDataType(calledBlock) && calledBlock.FBlockExtension is IFPlainBlock)
                {
                    // Index 0 is the Return member itself, named with the Return section; any
                    // other index is shifted down by one, so output index 2 becomes Output member
                    // 1.
                    if (paramIndex == 0)
                    {
                        dataMemberByIndex = this.FeFactory.GetBlockInterfaceAccessor().GetDataMemberByIndex(calledBlock.CompileInterface, BlockInterfaceSectionEnum.Return, 0);
                        sectionName = Lang.Model.Idents.Section.Return.ToString();
                    }
                    else
                        indexOffset = 1;
                }
                // Runs whenever the return-value case produced no member, looking up paramIndex
                // minus the offset in the requested section.
                if (dataMemberByIndex == null)
                    dataMemberByIndex = this.FeFactory.GetBlockInterfaceAccessor().GetDataMemberByIndex(calledBlock.CompileInterface, blockInterfaceSectionEnum, paramIndex - indexOffset);
            }
            return dataMemberByIndex;
        }
    }
}
