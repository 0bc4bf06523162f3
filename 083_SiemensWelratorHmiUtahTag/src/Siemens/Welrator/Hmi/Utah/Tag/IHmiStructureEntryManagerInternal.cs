using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// The structure entry manager's own service: the data type an entry gets after its type or
	/// connection changed.
	/// </summary>
	public interface IHmiStructureEntryManagerInternal
	{
		HmiObjectHandle AdjustDataType(IHmiStructureEntry hmiStructureEntry);
	}
}
