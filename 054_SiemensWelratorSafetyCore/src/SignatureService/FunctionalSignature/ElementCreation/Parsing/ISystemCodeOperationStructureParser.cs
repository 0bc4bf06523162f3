using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
  interface ISystemCodeOperationStructureParser
  {
    // Determines if a code structure for a macro instruction exists. This code structure is
    // related to the supplied macro instruction. An optional current call can also
    // be incorporated during the creation of the code structure. The method returns false if no code structure can be generated.
    bool TryGetCalculationElement(
      IMacroInstruction macroInstruction,
      IGenericInstruction optionalCurrentCall,
      out ISystemCodeOperationCalculationInfo systemCodeCalculation);

    // Determines if a code structure related to the supplied call instruction exists.
    bool TryGetCalculationElement(IGenericInstruction callGenericInstruction, out ISystemCodeOperationCalculationInfo systemCodeCalculation);
  }
}
