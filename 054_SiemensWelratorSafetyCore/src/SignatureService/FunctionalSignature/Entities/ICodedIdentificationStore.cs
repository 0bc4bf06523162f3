/*
 * Stores a uint coded identification per compile interface member and reads it back through the
 * Try pattern.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  interface ICodedIdentificationStore
  {
    void StoreCodedIdentification(ICompileInterfaceMember dataMember, uint value);

    bool TryGetCodedIdentification(ICompileInterfaceMember dataMember, out uint value);
    }
}
