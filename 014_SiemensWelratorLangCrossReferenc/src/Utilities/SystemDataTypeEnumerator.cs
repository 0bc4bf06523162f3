/*
 * Yields, as browsables, the aggregated elements of the sub-folder of subtype
 * "SystemDataTypeFolder" among the aggregated elements of the wrapped object's core object. The
 * core object is used directly, without GetTarget. The iterator is lazy and yields nothing when
 * the core object or the folder is missing.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
	public class SystemDataTypeEnumerator : IEnumerable<IBrowsable>
	{
		private readonly IBrowsable m_Browsable;
		public SystemDataTypeEnumerator(IBrowsable browsable)
		{
			if (browsable == null)
			{
				throw new ArgumentNullException("browsable");
			}
			m_Browsable = browsable;
		}

		public IEnumerator<IBrowsable> GetEnumerator()
		{
			var coreObject = m_Browsable.GetService<ICoreObject>();
			var systemDataTypeFolder = coreObject?.FindBySubType(FolderData.AggregatedElements, "SystemDataTypeFolder");
			if (systemDataTypeFolder == null)
			{
				yield break;
			}

			var systemDataTypes = systemDataTypeFolder.EnumerateLinkedObjects(FolderData.AggregatedElements, false);

			foreach (var systemDataType in systemDataTypes)
			{
				// The direct cast throws InvalidCastException for an element that is not an
				// IBrowsable.
				yield return (IBrowsable)systemDataType;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
