using System;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
	/// <summary>
	/// Flags, so that one filter can select several kinds of code element.
	/// </summary>
	[Flags]
	public enum SplUnitCodeElementType
	{
		None = 0x0,
		Block = 0x1,
		UserDefinedType = 0x2,
		TagTable = 0x4,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		LOB = 5,
		Rung = 6,
		SourceElement = 7,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		DataBlock = 8,
		FunctionBlock = 16,
		LogicalBlock = 32,
		CodeBlock = 1 << 6,
	}
}
