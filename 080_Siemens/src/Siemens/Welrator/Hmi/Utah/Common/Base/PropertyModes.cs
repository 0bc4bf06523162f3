namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How the property grid offers a property whose applicable type is given (passed as int to
	/// ApplicableTypes): read-only, or read-only and grayed.
	/// </summary>
	public enum PropertyModes
	{
		ReadOnly = 1,
		ReadOnlyAndGrayed = 2
	}
}
