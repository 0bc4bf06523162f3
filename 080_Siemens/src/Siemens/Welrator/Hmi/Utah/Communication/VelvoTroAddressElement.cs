using System;

namespace Siemens.Welrator.Hmi.Utah.Communication
{
	/// <summary>
	/// One element of a controller address (e.g. the data block number or the offset): its value,
	/// the id of the range its value must lie in, and whether the value was found valid.
	/// </summary>
	public class VelvoTroAddressElement : ICloneable
	{
		public VelvoTroAddressElement(string rangeId, object fieldValue, bool validFlag)
		{
			this.RangeId = rangeId;
			this.FieldValue = fieldValue;
			this.ValidFlag = validFlag;
		}

		public string RangeId { get; set; }

		public object FieldValue { get; set; }

		public bool ValidFlag { get; set; }

		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
