namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The holder of a property editor's drop-down; it can be kept from closing (e.g. while a
	/// dialog opened from it is shown).
	/// </summary>
	public interface IDropDownHolder
	{
		bool ExcludeFromClosing { get; set; }
	}
}
