/*
 * Creates each of the three builder kinds: an operand builder from an operand calculation info, a
 * block builder from an instruction block, and an operation builder from an operation calculation
 * info, each made from the single input it receives.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
  interface ISystemCodeStructureBuilderFactory
  {
    ISystemCodeStructureOperandBuilder CreateSystemCodeOperandCalculation(
      ISystemCodeOperandCalculationInfo calculationInfo);

    ISystemCodeStructureBlockBuilder CreateSystemCodeSturctureBlockBuilder(IInstructionBlock block);

    ISystemCodeStructureOperationBuilder CreateSystemCodeOperationBuilder(
      ISystemCodeOperationCalculationInfo systemCodeOperationCalculationInfo);
  }
}
