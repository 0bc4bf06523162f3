namespace Siemens.Welrator.Lang.Platform.DOLInternal
{
	/// <summary>
	/// Plc Language Level
	/// </summary>
	public enum PlcLanguageLevel : byte
	{
		/// <summary>
		/// Undefinied Language level
		/// </summary>
		Undef = 0x00,

		/// <summary>
		/// WELRATOR Language Level 1
		/// </summary>
		Level1 = 0x01,

		/// <summary>
		/// WELRATOR Language Level 2
		/// </summary>
		Level2 = 0x02,

		/// <summary>
		/// WELRATOR Language Level 3
		/// </summary>
		Level3 = 0x03,

		/// <summary>
		/// Reserved for WELRATOR language level 4
		/// </summary>
		ReservedLevel4 = 0x04,

		/// <summary>
		/// WELRATOR Language Level 5
		/// </summary>
		Level5 = 0x05,

		/// <summary>
		/// WELRATOR Language Level 6
		/// </summary>
		Level6 = 0x06,

		/// <summary>
		/// WELRATOR SAT-Level 
		/// </summary>
		Level7 = 0x07,
	}
}
