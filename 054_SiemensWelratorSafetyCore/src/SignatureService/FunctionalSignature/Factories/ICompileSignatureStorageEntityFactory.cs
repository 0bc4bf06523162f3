/*
 * Creates ulong-typed signature storage values, either wrapping a single atomic value or built
 * from a block functional element structure.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories
{
  internal interface ICompileSignatureStorageEntityFactory
  {
    IFunctionalSignatureStorageValue<ulong> GetAtomicStorageValue(ulong value);
    IFunctionalSignatureStorageValue<ulong> GetStructureStorageValue(IBlockFunctionalElement structure);
  }
}
