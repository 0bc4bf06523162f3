namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How an object iterator goes on after a step: as usual, skipping the object's children, or
	/// stopping.
	/// </summary>
	public enum ObjectIteratorResults
	{
		Default,
		SkipChildren,
		Stop
	}
}
