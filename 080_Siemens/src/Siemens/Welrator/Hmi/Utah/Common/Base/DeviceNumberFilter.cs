/*
 * Filter that keeps the objects whose DeviceNumber equals a number that can be changed later; a
 * clone copies only the number, not the MemberSelector.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>Chooses the objects of the device of the number.</summary>
	public class DeviceNumberFilter : IMemberSelectorFilter
	{
		public DeviceNumberFilter(int deviceNumber)
		{
			this.DeviceNumber = deviceNumber;
		}

		public int DeviceNumber { get; set; }

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			// A null object never matches.
			return hmiObject != null && hmiObject.DeviceNumber == this.DeviceNumber;
		}

		public string GetFilterAsString()
		{
			return "DeviceNumber = " + this.DeviceNumber;
		}

		public object Clone()
		{
			return new DeviceNumberFilter(this.DeviceNumber);
		}
	}
}
