/*
 * Holds one operand's identificator setups, a compile interface member with a HasMember flag, and
 * a Try-pattern accessor for a constant string value.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities
{
  interface ISystemCodeOperandCalculationInfo
  {
    IEnumerable<IIdentificatorCalculationSetup> IdentificatorCalculationSetups { get; }

    ICompileInterfaceMember Member { get; }

    bool HasMember { get; }

    bool TryGetConstantValue(out string constantValue);
    }
}
