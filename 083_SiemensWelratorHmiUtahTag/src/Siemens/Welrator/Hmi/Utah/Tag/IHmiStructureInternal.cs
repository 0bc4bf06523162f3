using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// What the tag part reads of a structure (user data type) internally: its entries and its
	/// whole length.
	/// </summary>
	public interface IHmiStructureInternal
	{
		IList StructureEntries { get; }
		int GetStructureWholeLength();
	}
}
