namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings
{
	/// <summary>
	/// Only MC7 has an explicit value. MC7Plus, IL and MAP follow as 2, 3 and 4, so inserting a
	/// member shifts the later numbers.
	/// </summary>
	public enum TargetType
	{
		Undef = 0,
		MC7 = 1,
		MC7Plus,
		IL,
		MAP,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		GD = 5,
		NOT_PLUS = 6,
		None = 7,
		PLUS = 8,
		S7Classic = 9,
		S7_1200_Plus = 10,
	}
}
