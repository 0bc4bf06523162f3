/*
 * Wraps a fixed, read-only list of execution modes and answers whether a given mode is in it. The
 * private constructor limits instances to the five static presets: Cyclic, Once and SingleShot on
 * their own, plus the two wider combinations built from them.
 */
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.VatService.Jobs
{
	internal class ExecutionModeFilter
	{
		public static ExecutionModeFilter Cyclic = new ExecutionModeFilter(new List<ExecutionMode> {ExecutionMode.Cyclic});
		public static ExecutionModeFilter Once = new ExecutionModeFilter(new List<ExecutionMode> { ExecutionMode.Once });
		public static ExecutionModeFilter SingleShot = new ExecutionModeFilter(new List<ExecutionMode> { ExecutionMode.SingleShot });
		public static ExecutionModeFilter CyclicOnce = new ExecutionModeFilter(new List<ExecutionMode> { ExecutionMode.Cyclic, ExecutionMode.Once});
		public static ExecutionModeFilter CyclicOnceSingleShot = new ExecutionModeFilter(new List<ExecutionMode> { ExecutionMode.Cyclic, ExecutionMode.Once, ExecutionMode.SingleShot});

		private IReadOnlyList<ExecutionMode> ExecutionModes
		{
			get;
		}

		/// <summary>
		/// Runs a linear search over at most three entries and returns false for any mode the
		/// preset does not list.
		/// </summary>
		public bool Contains(ExecutionMode mode)
		{
			return ExecutionModes.Contains(mode);
		}

		private ExecutionModeFilter(IReadOnlyList<ExecutionMode> executionModes)
		{
			ExecutionModes = executionModes;
		}
	}
}
