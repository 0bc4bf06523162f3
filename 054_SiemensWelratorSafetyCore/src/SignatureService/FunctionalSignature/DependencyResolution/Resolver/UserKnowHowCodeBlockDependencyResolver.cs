namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.DependencyResolution.Resolver
{
    using System.Text;
    using Calculation;
    using Entities;
    using Entities.Components;
    using Entities.FOM;
    using Entities.Factories;
    using Factories;
    using Calculation.SignatureParts;
    using Calculation.SignatureParts.Factories;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    /// <summary>
    /// <see cref="UserKnowHowCodeBlockDependencyResolver"/> is responsible for resolving functional signature dependencies of <see cref="IUserKnowHowProtectedBlockFunctionalElement"/>.
    /// </summary>
    internal class UserKnowHowCodeBlockDependencyResolver : ContainerDependencyResolver
    {
        /// <summary>
        /// Debug string builder for <see cref="IUserKnowHowProtectedBlockFunctionalElement"/>.
        /// </summary>
        private readonly StringBuilder m_DebugStringBuilder;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UserKnowHowCodeBlockDependencyResolver"/> class.
        /// </summary>
        /// <param name="feFactory">Functional element factory. <see cref="IFunctionalElementFactory"/>.</param>
        /// <param name="fSignatureFactory">Functional signature factory. <see cref="IFSignatureFactory"/>.</param>
        /// <param name="fSignaturePartFactory">Functional signature part factory. <see cref="IFSignaturePartFactory"/>.</param>
        /// <param name="debugStringEnabled">Flag indicating if debug string is enabled.</param>
        public UserKnowHowCodeBlockDependencyResolver(IFunctionalElementFactory feFactory, IFSignatureFactory fSignatureFactory, IFSignaturePartFactory fSignaturePartFactory, bool debugStringEnabled)
            : base(feFactory, fSignatureFactory, fSignaturePartFactory)
        {
            // The builder exists only when debug strings are enabled; every later use goes through
            // null-conditional access, so a disabled resolver never builds a debug string.
            this.m_DebugStringBuilder = debugStringEnabled ? new StringBuilder() : null;
        }

        /// <summary>
        /// Resolves signature dependencies for self for the <see cref="UserKnowHowCodeBlockDependencyResolver"/> instance.
        /// </summary>
        /// <param name="parentFElement">Functional element instance. <see cref="IContainerFunctionalElement"/>.</param>
        /// <inheritdoc />
        public override void ResolveSelf(IContainerFunctionalElement parentFElement, IFunctionalElement fElement)
        {
            // The parent references the block's element signature and absorbs its system signature
            // as a part, so a change in the protected block's fixed values propagates into the
            // container.
            parentFElement.AddReferencedSignature(fElement.GetFElementFSignature(FSignatureType.ElementSignature));
            ((IFSignatureContentDefinable)parentFElement).AddSignaturePart(FSignatureType.SystemSignature, fElement.GetFElementFSignature(FSignatureType.SystemSignature).AsPart());
        }

        /// <summary>
        /// Defines signature contents for the <see cref="UserKnowHowCodeBlockDependencyResolver"/> instance.
        /// </summary>
        /// <param name="fElement">Functional element instance. <see cref="IFunctionalElement"/>.</param>
        /// <inheritdoc />
        public override void DefineSignatureContents(IFunctionalElement fElement)
        {
            // Elements that cannot have content defined are skipped silently rather than rejected.
            IFSignatureContentDefinable contentDefinableFElement = fElement as IFSignatureContentDefinable;
            if (contentDefinableFElement != null)
            {
                //// identifier is the name.
                contentDefinableFElement.AddIdentityPart(IdentityType.Functionaldentity, this.FSignaturePartFactory.GetFSignaturePart(FSignaturePartType.PlainBlockName, fElement));

                // The cast assumes this resolver is only registered for know-how-protected block
                // elements; any other element type that is content-definable throws
                // InvalidCastException here.
                IUserKnowHowProtectedBlockFunctionalElement knowHowFElement = (IUserKnowHowProtectedBlockFunctionalElement)fElement;
                // The element signature is taken unchanged from the stored data and marked fixed,
                // because the protected block's body cannot be recalculated.
                IKnowHowProtectedFunctionalSignature khfsig = knowHowFElement.GetKnowHowProtectedFunctionalSignature();

                ((FSignature)fElement.FSignatures.GetSignature(FSignatureType.ElementSignature)).SignatureValue = this.FSignatureFactory.CreateFSignatureValue(khfsig.Data.ElementSignatureOfBlock);
                ((FSignature)fElement.FSignatures.GetSignature(FSignatureType.ElementSignature)).IsFixedSignature = true;

                // {PLC:k} calculate system signature by k.
                ((FSignature)fElement.FSignatures.GetSignature(FSignatureType.SystemSignature)).SignatureValue = this.FSignatureFactory.CreateFSignatureValue(this.GetSystemSignatureOfBlock(knowHowFElement, khfsig));

                ((FSignature)fElement.FSignatures.GetSignature(FSignatureType.SystemSignature)).IsFixedSignature = true;

                // The block type signature combines the fixed element signature with the
                // identifier signature of the dedicated reference handler, so it must run after
                // the element signature value is set above.
                contentDefinableFElement.AddSignaturePart(FSignatureType.BlockTypeSignature, fElement.GetFElementFSignature(FSignatureType.ElementSignature).AsPart());
                // This assumes the element also implements IFunctionalElementExternalReferences;
                // otherwise the cast throws.
                contentDefinableFElement.AddSignaturePart(FSignatureType.BlockTypeSignature, ((IFunctionalElementExternalReferences)fElement).DedicatedReferenceHandler.GetFElementFSignature(FSignatureType.IdentifierSignature).AsPart());
            }
        }

        /// <summary>
        /// Gets the system signature of block.
        /// </summary>
        /// <param name="khpBlockElement">IAttributedFunctionalElement containing FBlock references.</param>
        /// <param name="storage">Storage core for UserKnowHowProtected blocks (e.g. includes debugstring).</param>
        /// <returns>System signature of block.</returns>
        private uint GetSystemSignatureOfBlock(IUserKnowHowProtectedBlockFunctionalElement khpBlockElement, IKnowHowProtectedFunctionalSignature storage)
        {
            // Starts from the stored system signature; for plain source blocks the recalculated
            // external-reference contribution is added on top. Uint addition wraps on overflow,
            // since the project is not shown to use checked arithmetic.
            uint retVal = storage.Data.SystemSignatureOfBlock;
            this.m_DebugStringBuilder?.Clear();

            // Only plain source blocks get the external-reference recalculation; every other
            // extension keeps the stored value unchanged.
            if (khpBlockElement.FBlock.FBlockExtension is Interface.FOM.FBlockExtensions.IFPlainSourceBlock)
            {
                // Creating diverse Modulebit table for from knowhowprotected cpu.
                Interface.FOM.SafetyDiversity.IDiverseModuleBitAddresses blockMap = this.FSignaturePartFactory.FunctionalSignatureBlFactory.GetDiverseModuleBitAddresses(((Interface.FOM.IHasFcpu)khpBlockElement.FBlock).FCpu);
                // This fetches the protected signature again, although the caller has already
                // passed it in as storage.
                IKnowHowProtectedFunctionalSignature khfsig = khpBlockElement.GetKnowHowProtectedFunctionalSignature();

                // The debug builder is passed as is and may be null when debug strings are
                // disabled.
                retVal += khfsig.GetRecalculatedExternalReferencesSystemSignature(blockMap, this.m_DebugStringBuilder);
            }

            // The builder is cleared per block, so the string holds only the text of this block.
            string debugString = this.m_DebugStringBuilder?.ToString();
            // An empty or absent recalculated debug text falls back to the stored debug string, so
            // the element always carries some explanation of the reference impact.
            khpBlockElement.ReferenceSystemSignatureImpactDebugString = string.IsNullOrEmpty(debugString) ? storage.Data.ReferenceSystemSignatureImpactDebugString : debugString;

            return retVal;
        }

        /// <summary>
        /// Resolves signature dependencies for references for the <see cref="UserKnowHowCodeBlockDependencyResolver"/> instance.
        /// </summary>
        /// <param name="fElement">Functional element instance. <see cref="IFunctionalElement"/>.</param>
        /// <param name="dependencyResolution"><see cref="IDependencyResolution"/>.</param>
        /// <inheritdoc />        
        public override void ResolveChildren(IFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            // Only the interface references are resolved as children; a protected block exposes no
            // other children here.
            this.ResolveInterfaceRefs((IUserKnowHowProtectedBlockFunctionalElement)fElement, dependencyResolution);
        }

        /// <summary>
        /// Resolves signature dependencies for interface parameter type references for the <see cref="UserKnowHowCodeBlockDependencyResolver"/> instance.
        /// </summary>
        /// <param name="fElement">Functional element instance. <see cref="IUserKnowHowProtectedBlockFunctionalElement"/>.</param>
        /// <param name="dependencyResolution"><see cref="IDependencyResolution"/>.</param>
        private void ResolveInterfaceRefs(IUserKnowHowProtectedBlockFunctionalElement fElement, IDependencyResolution dependencyResolution)
        {
            // Checking HasInterfaceRefs first avoids enumerating when the block has none.
            if (fElement.HasInterfaceRefs)
            { 
                foreach(IFunctionalElement interfaceRef in fElement.InterfaceRefsEnumerable)
                {
                    // Each interface reference is resolved with this block as its parent, which
                    // feeds its signatures back through ResolveSelf of the matching resolver.
                    dependencyResolution.ResolveElement(fElement, interfaceRef);
                }
            }
        }
    }
}
