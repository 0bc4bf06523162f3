/*
 * One strategy: IsStrategyPartOfNode tests whether it applies to a failsafe code node, Execute
 * runs it with the shared stack data, and Priority gives its task priority.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.FPlugin.Library.Data;

namespace Siemens.Welrator.Safety.FPlugin.Library.Strategies
{
	internal interface ICodedProtectionStrategy
	{
		bool IsStrategyPartOfNode (IFailsafeCodeElement failsafeCodeNode);

		void Execute (IFailsafeCodeElement failsafeCodeNode, IStackData stackData);

        CodedProtectionTaskPriority Priority { get; }
	}
}
