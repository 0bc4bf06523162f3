using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification
{
	/// <summary>This class includes all information of an merged Ident with the other Ident</summary>
	[PublicUse]
	public struct MergedIdents
	{
		/// <summary>
		/// Lists the ref IDs of idents merged away into the target ident.
		/// </summary>
		public List<int> DeletedIdentRefId { get; set; }
		public int TargetIdentRefId { get; set; }
	}
}
