namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// A snap-in that tells the property view which sheets an object of its type has.
	/// </summary>
	public interface IPropertyViewSupport
	{
		IPropertySheetInfo GetPropertySheetInfo(object selectedObject);
	}
}
