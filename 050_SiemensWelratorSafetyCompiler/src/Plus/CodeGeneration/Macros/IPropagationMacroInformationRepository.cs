/*
 * Returns a collection of propagation macro information for a propagation usage description;
 * IFCodeGenerationBlFactory creates instances.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    internal interface IPropagationMacroInformationRepository
    {
        ICollection<PropagationMacroInformation> GetPropagationMacroInformationFor(MacroCompilerUsagePropagationDescription propagationMacroDescription);
    }
}
