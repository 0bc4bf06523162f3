namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// What kind of control has the focus, and so how the edit commands reach it.
	/// </summary>
	public enum FocusControlStyle
	{
		NotInitialized,
		Unspecified,
		ManagedCommandTarget,
		ManagedEdit,
		ManagedManualFormat,
		NativeEdit
	}
}
