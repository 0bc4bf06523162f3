/*
 * Ln adds no code of its own; FloatInstruction's type test on Ln selects FloatNaturalLogarithm.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class Ln : FloatInstruction
	{
		internal Ln(BaseInstructionDependency dependency) : base(dependency)
		{
		}
	}
}
