/*
 * Combines the container, block, external-reference and block-calculation roles for a code block
 * element. On top of those it handles impact signatures, global and local references with position
 * lookups by string, and interface references with attached local data. It also provides data
 * block information lookups, a runtime group tree, a flow element and a settable propagation
 * value.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface ICodeBlockFunctionalElement : IContainerFunctionalElement, IBlockFunctionalElement, IFunctionalElementExternalReferences, IBlockCalculatableFunctionalElement
  {
    IRuntimegroupFETree RuntimegroupTree { get; }

    void AddImpactSignature(Components.IFSignatureProvider signatureProvider);

    void AddGlobalReference(IFunctionalElement element);

    uint GetGlobalReferencePosition(string refIdentifier);

    /// <summary>
    /// Follows the Try pattern despite its Get name: a bool result with the provider as the out
    /// value.
    /// </summary>
    bool GetDataBlockInformationProvider(string dbIdentifier, out IDataBlockInformationProvider dataBlockInformationProvider);

    /// <summary>
    /// Overloads IFunctionalElement.Initialize rather than replacing it, so an implementer must
    /// provide both signatures.
    /// </summary>
    void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFBlockExtension sourceBlock, IFunctionalElement flowFunctionalElement);

    void AddInterfaceRef(IFunctionalElement interfaceRef);

    bool IsAssociatedInterfaceRefDefined(IFunctionalElement localDataElement);

    void AddLocaDataToAssociatedInterfaceRef(IFunctionalElement localDataElement);

    System.Collections.Generic.IEnumerable<IFunctionalElement> InterfaceRefsEnumerable { get; }

    bool HasInterfaceRefs { get; }

    uint GetLocalReferencePosition(string refIdentifier);

    IFunctionalElement FlowFunctionalElement { get; }

    int PropagationSystemSignature { get; set; }
  }
}
