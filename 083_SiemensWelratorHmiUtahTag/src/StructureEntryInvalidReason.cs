namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>Why an entry of a structure (data type) is not valid.</summary>
	public enum StructureEntryInvalidReason
	{
		Unset,
		Exist,
		HandleCannotBeSelf,
		InvalidByteCountDivision,
		InvalidTypeCheck,
		InvalidTypeRange,
		InvalidValue,
		LimitHighLowerThanLow,
		LimitLowHigherThanHigh
	}
}
