/*
 * Matches data types by both AS id and internal data type number, and gives the same test as a
 * query string.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>Chooses the data types of the controller (its AS id) that are held as the internal data type.</summary>
	public class DataTypeInternalFilter : IMemberSelectorFilter
	{
		private readonly string asId;
		private readonly int internalDataType;

		public DataTypeInternalFilter(string asId, int internalDataType)
		{
			this.asId = asId;
			this.internalDataType = internalDataType;
		}

		public IHmiObjectMemberSelector MemberSelector { get; set; }

		public bool MatchesFilter(IHmiObject hmiObject)
		{
			// A null object, or one whose base is no IDataTypeInfoService, never matches.
			return hmiObject?.BaseHmiObject is IDataTypeInfoService dataType
				&& dataType.AsId == this.asId
				&& dataType.InternalDataType == this.internalDataType;
		}

		public string GetFilterAsString()
		{
			// Doubles single quotes so the id stays one quoted literal; a null id gives ''.
			return "AsId = '" + (this.asId ?? string.Empty).Replace("'", "''") + "' AND InternalDataType = " + this.internalDataType;
		}

		public object Clone()
		{
			return new DataTypeInternalFilter(this.asId, this.internalDataType);
		}
	}
}
