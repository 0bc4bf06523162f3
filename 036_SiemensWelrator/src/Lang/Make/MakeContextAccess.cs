using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.Make
{
	/// <summary>
	/// Access to the contextually active Context.
	/// </summary>
	public sealed class MakeContextAccess : ActionContext
	{
		/// <summary>
		/// Reports whether an IMakeContext is currently active.
		/// </summary>
		public static bool IsActive => IsInterfaceActive<IMakeContext>();

		/// <summary>
		/// Returns the active IMakeContext, or whatever the base lookup yields when none is active.
		/// </summary>
		public static IMakeContext TryGet()
		{
			return TryGetActiveContextViaInterface<IMakeContext>();
		}

		// static access class, block any class types
		private MakeContextAccess() : base(null, null)
		{
		}
	}
}
