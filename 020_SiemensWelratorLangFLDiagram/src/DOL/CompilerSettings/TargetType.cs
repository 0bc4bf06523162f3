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
		MAP
	}
}
