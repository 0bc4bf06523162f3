using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>The property that tags and structure entries share: their data type.</summary>
	public interface IHmiTagPropsBase
	{
		HmiObjectHandle DataType { get; set; }
	}
}
