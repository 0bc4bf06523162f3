/*
 * Functional element holding child elements, which are looked up by an object identifier, plus
 * additional elements; AddChildElement returns a uint, the same type as PositionID.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface IContainerFunctionalElement : IFunctionalElement
  {
    IEnumerable<IFunctionalElement> Children { get; }

    uint AddChildElement(IFunctionalElement child);

    bool HasChildElement(object identifier);

    IFunctionalElement GetChildElementByIdentifier(object identifier);

    IAdditionalElements AdditionalElements { get; }
  }
}
