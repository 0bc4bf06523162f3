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
		// Members the PLC languages name that this copy lacked (values follow the last one; those the statement generator
		// tests as bits have free bits of their own, and none, which the implicit conversion sets, is None).
		AfterStatement = 0x100,
		BeforeStatement = 0x200,
		Constant = 0x400,
		CopyIn = 132,
		CopyOut = 133,
		DebugType = 0x0800,
		DoReadBeforeWrite = 135,
		DoWriteAfterRead = 136,
		KnowledgeBase = 137,
		OperationRead = 0x1000,
		OperationWrite = 0x2000,
		// The sequence ORs Read into the references of inputs and in/outs and Write into those of outputs, returns and
		// in/outs; the generator reads the values back as the operation's reads (before the statement) and writes (after it).
		Read = OperationRead,
		RightSide = 0x4000,
		WatchValue = 142,
		Write = OperationWrite,
		none = None,
		// Named by the call expansion (a LAD parameter read only but write enabled): a free bit of its own.
		ReadOnlyWriteEnabled = 0x8000,
	}
}
