using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	/// <summary>
	/// Statement needs special parsing inside parent element.
	/// E.g. CHAR belongs to parent element.
	/// </summary>
	[PublicUse]
	public enum ParentSpecificStatement
	{
		/// <summary>
		/// No specific statement exists.
		/// </summary>
		None = 0,

		/// <summary>
		/// Statement is a timer.
		/// </summary>
		Timer,

		/// <summary>
		/// Statement is a counter.
		/// </summary>
		Counter,

		/// <summary>
		/// Statement is a CHAR.
		/// </summary>
		StringChar,
		// Names the block logic gives.
		IECTIMER_Specials = 4,
		IECTimer = 5,
		IEC_TIMER = IECTimer,
		TypeBox = 6,
		Unspecified = 7,
		DB_Slot = 8
	}
}
