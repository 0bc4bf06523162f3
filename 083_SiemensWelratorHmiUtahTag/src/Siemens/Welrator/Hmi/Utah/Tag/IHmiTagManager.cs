using System;
using System.Collections.Generic;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>The manager of the tags: selections of tags, and of the tags of given data types.</summary>
	public interface IHmiTagManager
	{
		IHmiObjectMemberSelector GetDefaultSelector(DefaultTagSelectors type);

		/// <summary>The tags whose data type the given selection selects.</summary>
		IHmiObjectMemberSelector BuildDataTypeSelector(IHmiObjectMemberSelector dataTypeSelector);

		/// <summary>The tags of the data types of the given ids.</summary>
		IHmiObjectMemberSelector BuildDataTypeSelector(Guid[] guids);

		/// <summary>The tags of the given data types, of the given controller (of any, where plcId is null).</summary>
		IHmiObjectMemberSelector BuildDataTypeSelector(HashSet<InternalDataTypes> dataTypes, string plcId = null);

		IHmiObjectMemberSelector BuildDataTypeSelector(InternalDataTypes dataType, string plcId);
	}
}
