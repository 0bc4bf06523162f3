namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A property descriptor whose attributes and value are assigned per object (e.g. from the
	/// dynamic text tables of the workspace or the device), so it stands for no whole type and
	/// isn't cached by type.
	/// </summary>
	public interface IDynamicAttributeAssignment
	{
	}
}
