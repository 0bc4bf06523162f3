/*
 * Converts an interface member into its name, including the parents that count as relevant.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
  internal interface ISystemCodeMemberNameConvert
  {
    string GetMemberNameWithRelevantParents(IInterfaceMember member);
  }
}
