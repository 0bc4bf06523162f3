namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// What a manager creates a persist object for: a new object or one loaded from the store.
	/// </summary>
	public enum PersistObjectCreateContext
	{
		Create,
		Load
	}
}
