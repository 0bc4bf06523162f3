namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The kinds of texts an object's text property holds (passed as int TextTypeId).
	/// </summary>
	public enum TextTypes
	{
		ErrorMessage
	}
}
