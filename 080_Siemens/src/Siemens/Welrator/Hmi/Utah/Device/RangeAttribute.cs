using System;

namespace Siemens.Welrator.Hmi.Utah.Device
{
	/// <summary>
	/// The values a property may take: the listed objects (e.g. the enum values or type names allowed), or
	/// the bounds of a number.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
	public class RangeAttribute : Attribute, IRangeAttribute
	{
		private readonly object[] validObjects;

		public RangeAttribute(params object[] validObjects)
		{
			// No listed objects means every value is allowed (null, as readers of ValidObjects expect).
			this.validObjects = validObjects != null && validObjects.Length > 0 ? validObjects : null;
		}

		/// <summary>The allowed values, null where the range lists none.</summary>
		public object[] ValidObjects
		{
			get { return this.validObjects; }
		}

		public object MinValue { get; set; }

		public object MaxValue { get; set; }
	}
}
