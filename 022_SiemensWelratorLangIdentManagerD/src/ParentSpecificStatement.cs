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
		// Members the callers name that this copy lacked.
		BrivobexIecCounter = 4,
		BrivobexIecTimer = 5,
		BrivobexStringOrWstring = 6,
		IEC_COUNTER = 7,
		IEC_TIMER = 8,
		NONE = None,
		NotDefined = 9,
		STRING_WSTRING = 10,
		IECTIMER_Specials = 11,
		IECTimer = 12,
		TypeBox = 13,
		Unspecified = 14,
		DB_Slot = 15,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Unknown = 16,
		// As the FLD diagrams (020) name them (values follow the last one).
		NEVER = 17,
		Load = 18,
		ConInit = 19,
		Incopy = 20,
		EntryFBINomsa = 21,
	}
}
