/*
 * Visitor contract that produces statistics for one instruction block of a coded tree.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.CodeStatistics.Generators
{
	internal interface ICodeStatisticBlockVisitor
	{
		void GenerateStatistics(IInstructionBlock block);
	}
}
