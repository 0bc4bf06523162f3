using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// The workbench's objects on the clipboard as the tree drag-drop manager reads them: whether they
	/// are moved, how many, their ids, types and state flags.
	/// </summary>
	public class UmcDataObjects
	{
		/// <summary>0 copy, 1 move.</summary>
		public int bMove;

		public int dwCount;

		public Guid[] objIDs;

		public Guid[] typeIDs;

		public int[] stateFlags;
	}
}
