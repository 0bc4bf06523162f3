using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.RepairUIds.ChangeLog
{
    /// <summary>
    /// Records UId remappings so that referring elements can be updated.
    /// </summary>
    interface IMappedUIdLogger
	{
		/// <summary>
		/// MappedUIds are provided in chronological order they were mapped
		/// </summary>
		IEnumerable<IMappedUId> MappedUIds { get; }

		/// <summary>
		/// Add a UId change to the log
		/// </summary>
		/// <param name="oldUId"></param>
		/// <param name="newUId"></param>
		void AddMappedUId(int oldUId, int newUId);
	}
}
