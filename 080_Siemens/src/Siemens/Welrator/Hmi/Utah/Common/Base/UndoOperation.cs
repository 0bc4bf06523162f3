namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The undo step an object is in.
	/// </summary>
	public enum UndoOperation
	{
		None,
		InActive,
		NotActive,
		CreateObject,
		Undeleted
	}
}
