namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How the object comparison treats an object's type.
	/// </summary>
	public enum ComparisonStyles
	{
		DoNotCompareSubtypes
	}
}
