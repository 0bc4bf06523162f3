using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// The tag properties that a structure entry passes to the tags made from it: start value and
	/// limits.
	/// </summary>
	public interface IHmiTagProps : IHmiTagPropsBase
	{
		string StartValue { get; set; }
		HmiObjectHandle LimitHigh { get; }
		HmiObjectHandle LimitHighLow { get; }
		HmiObjectHandle LimitLow { get; }
		HmiObjectHandle LimitLowHigh { get; }
	}
}
