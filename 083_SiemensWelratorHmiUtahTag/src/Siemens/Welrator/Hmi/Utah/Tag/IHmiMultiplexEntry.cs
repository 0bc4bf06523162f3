using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// An entry of a multiplexed tag's list: the tag it selects and its place in the list.
	/// </summary>
	public interface IHmiMultiplexEntry : IHmiObject
	{
		HmiObjectHandle HmiTag { get; set; }
		int ListIndex { get; set; }
	}
}
