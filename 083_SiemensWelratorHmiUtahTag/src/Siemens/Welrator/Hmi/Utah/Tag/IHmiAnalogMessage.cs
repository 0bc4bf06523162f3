using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>An analog alarm a tag's limit raises: the limit (a constant or a tag) it is triggered at.</summary>
	public interface IHmiAnalogMessage : IHmiObject
	{
		HmiObjectHandle Limit { get; set; }
	}
}
