namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How a value picked for an object reference is validated and which objects are offered.
	/// </summary>
	public enum ValidationStyle
	{
		Default = 0,
		None,
		Allow,
		AllowWithMessage,
		Disallow,
		Lazy,
		Array,
		All,
		AllObjects,
		ApplyReference,
		Both,
		Children,
		Parent,
		FunctionBlocks,
		GreenRedForDisabledCells,
		IntellisenseCompatible,
		OnlyCreatedObjects,
		OnlyExistingObjects
	}
}
