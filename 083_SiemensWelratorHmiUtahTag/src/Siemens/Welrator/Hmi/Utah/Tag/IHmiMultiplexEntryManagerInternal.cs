using System.Collections.Generic;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// The multiplex entry manager's own service: the family of data types a multiplexed tag may
	/// switch between, and adjusting the entries to the tag's data type.
	/// </summary>
	public interface IHmiMultiplexEntryManagerInternal
	{
		void AdjustMuxDataType(HmiObjectHandle parentHandle);
		MuxFamily GetDataTypeFamily(IDataTypeInfoService dataType);
		HashSet<InternalDataTypes> GetFamilyMembers(MuxFamily family);
	}
}
