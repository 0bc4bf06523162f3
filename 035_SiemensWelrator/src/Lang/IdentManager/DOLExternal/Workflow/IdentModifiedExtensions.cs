namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
	/// <summary>
	/// Flag tests on <see cref="IdentModified"/>, as IdentStatesExtensions offers them on the ident states.
	/// </summary>
	public static class IdentModifiedExtensions
	{
		/// <summary>
		/// Whether the value holds at least one of the flags (an empty mask yields false).
		/// </summary>
		public static bool HasAny(this IdentModified value, IdentModified flags)
		{
			return (value & flags) != 0;
		}
	}
}
