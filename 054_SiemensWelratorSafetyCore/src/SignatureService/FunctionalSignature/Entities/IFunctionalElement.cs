/*
 * Common contract for functional elements. It covers identity and tree placement through
 * identifier, name, access key and parent, plus a settable position and negation. It also covers
 * the signatures an element references or looks up by FSignatureType. Initialize takes type,
 * validity and identifier in one call.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface IFunctionalElement
  {
    uint PositionID { get; set; }

    FunctionalElementType FEType { get; }

    IContainerFunctionalElement ParentElement { get; }

    string Identifier { get; }

    string Name { get; }

    object AccessKey { get; }

    bool IsNegated { get; set; }

    bool HasImpact { get; }

    void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, string identifier);

    void AddReferencedSignature(IFSignatureProvider signature);

    IFSignatureProvider GetFElementFSignature(FSignatureType sigType);

    IFSignatureContainer FSignatures { get; }
  }
}
