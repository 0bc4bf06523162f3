using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
	/// <summary>
	/// Common checker class for enabled state.
	/// </summary>
	public static class BreakpointEnablerChecker
	{
		/// <summary>
		/// Returns true if the given state defines that the breakpoint can be enabled.
		/// </summary>
		public static bool CanBeEnabled(BreakPointState state)
		{
			// Only None can be enabled; every other state, including invalidated ones, is refused.
			return (state == BreakPointState.None);
		}

		/// <summary>
		/// Returns true if the given state is an installed one (installed or active), so the breakpoint can be disabled.
		/// </summary>
		public static bool CanBeDisabled(BreakPointState state)
		{
			return (state == BreakPointState.Installed || state == BreakPointState.Active);
		}
	}
}
