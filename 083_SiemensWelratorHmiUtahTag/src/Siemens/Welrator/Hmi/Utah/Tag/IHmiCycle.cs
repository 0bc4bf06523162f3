using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>A cycle (of acquisition or logging), as tags read it.</summary>
	public interface IHmiCycle : IHmiObject
	{
		/// <summary>The length of the whole cycle in ms.</summary>
		int FullCycleTime { get; }
	}
}
