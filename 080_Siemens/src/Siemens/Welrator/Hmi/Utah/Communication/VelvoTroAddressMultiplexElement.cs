using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Communication
{
	/// <summary>One entry of a multiplexed address's list: the tag whose value selects the address.</summary>
	public class VelvoTroAddressMultiplexElement
	{
		public VelvoTroAddressMultiplexElement(HmiObjectHandle tag)
		{
			this.Tag = tag;
		}

		public HmiObjectHandle Tag { get; set; }
	}
}
