/*
 * Code block element that is at once a container of child elements, a block element with a
 * signature, and a holder of external references. It tracks global references, interface
 * references and impact signatures. It also resolves reference identifiers to positions and
 * provides data block information by DB identifier.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// represents a code based blocktype funcitonal element (OB, FB, FC or FOB)
    /// </summary>
    internal interface ICodeBlockFunctionalElement : IContainerFunctionalElement, IBlockFunctionalElement, IFunctionalElementExternalReferences, IBlockCalculatableFunctionalElement
    {
        IRuntimegroupFETree RuntimegroupTree { get; }
        void AddImpactSignature(Components.IFSignatureProvider signatureProvider);

        void AddGlobalReference(IFunctionalElement element);

        /// <summary>
        /// Global and local references each have their own position lookup by identifier; see
        /// GetLocalReferencePosition below.
        /// </summary>
        uint GetGlobalReferencePosition(string refIdentifier);
        bool GetDataBlockInformationProvider(string dbIdentifier, out IDataBlockInformationProvider dataBlockInformationProvider);

        /// <summary>
        /// Takes the source block extension and a flow functional element; FlowFunctionalElement
        /// later returns that element.
        /// </summary>
        void Initialize(FunctionalElementType feType, int validSignatures, IFBlockExtension sourceBlock, IFunctionalElement flowFunctionalElement);

        void AddInterfaceRef(IFunctionalElement interfaceRef);

        /// <summary>
        /// Check this before AddLocaDataToAssociatedInterfaceRef, which attaches local data to the
        /// associated interface ref.
        /// </summary>
        bool IsAssociatedInterfaceRefDefined(IFunctionalElement localDataElement);

        void AddLocaDataToAssociatedInterfaceRef(IFunctionalElement localDataElement);

        IEnumerable<IFunctionalElement> InterfaceRefsEnumerable { get; }

        bool HasInterfaceRefs { get; }

        uint GetLocalReferencePosition(string refIdentifier);

        IFunctionalElement FlowFunctionalElement { get; }

        int PropagationSystemSignature { get; set; }
    }
}
