/*
 * Takes no arguments, so it works on the operand calculation info that
 * ISystemCodeStructureBuilderFactory passes in when creating it.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
  interface ISystemCodeStructureOperandBuilder
  {
    OperandDescriptonBuildData CalculateCodeOperandDescription();
  }
}
