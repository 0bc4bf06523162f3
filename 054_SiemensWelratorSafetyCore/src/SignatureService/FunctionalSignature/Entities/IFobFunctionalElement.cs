/*
 * Container element for one IFOrganisationBlock that also enumerates IBlockFunctionalElement items
 * and accepts more through AddBlockFElement. It offers name lookups for presence, for code blocks
 * and for data blocks. Its Initialize overload takes a base name and the organisation block,
 * alongside IFunctionalElement's own Initialize.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface IFobFunctionalElement : IContainerFunctionalElement, IBlockFunctionalElement, IEnumerable<IBlockFunctionalElement>
  {
     IRuntimegroupFETree RuntimegroupTree { get; }

     IFOrganisationBlock FOrganisationBlock { get; }

     IFSignatureValue FobSignature { get; }

    void Initialize(FunctionalElementType feType, SignatureValidity validSignatures, string baseName, IFOrganisationBlock fobBlock);

    void AddBlockFElement(IBlockFunctionalElement fElement);

    bool ContainsBlockFEWithName(string name);

    ICodeBlockFunctionalElement GetCodeBlockFEByName(string name);

    IDataBlockFunctionalElement GetDataBlockFEByName(string name);
  }
}
