/*
 * Lists optimizations as power-of-two flags, so several can be combined in one value.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings
{
	[Flags]
	public enum OptimizationFlags
	{
		None = 0,
		ShortWires = 1,
		QBox = 2,
		Commutativ = 4,
		Reorder = 8,
		Splitting = 16,
		ReduceTemp = 32,
		Dependencies = 64,
		MoveOperand = 128,
		NativePointer = 256
	}
}
