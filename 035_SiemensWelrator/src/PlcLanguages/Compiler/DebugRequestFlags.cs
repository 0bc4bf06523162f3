using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Compiler
{
	/// <summary>
	/// Defines the flags of the extended debug request.
	/// </summary>
	[PublicUse]
	[Flags]
	public enum DebugRequestFlags
	{
		/// <summary>
		/// default = no debug request.
		/// </summary>
		None = 0,

		/// <summary>
		/// General debug request.
		/// </summary>
		Required = 0x0001,
 
		/// <summary>
		/// InValue debugging.
		/// </summary>
		InValue = 0x0002, 
 
		/// <summary>
		/// OutValue debugging.
		/// </summary>
		OutValue = 0x0004,

		/// <summary>
		/// Conversion ENO bit debugging.
		/// </summary>
		ConversionEno = 0x0008,

		/// <summary>
		/// conversion result e.g. error code.
		/// </summary>
		ConversionRresult = 0x0010,

		/// <summary>
		/// actual index by static array access.
		/// </summary>
		Index = 0x0020,

		/// <summary>
		/// Unsliced Value.
		/// </summary>
		UnslicedValue = 0x0040,

		/// <summary>
		/// Value per Time Counter.
		/// </summary>
		TimeCountValue = 0x0080,
	}
}
