/*
 * Registers a manager for HmiTagBlob objects that adds nothing to the base manager.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	[UtahManager]
	[UtahLocal]
	public class TagBlobManager : HmiObjectManager
	{
		#region construction
		public TagBlobManager() : base(typeof(HmiTagBlob))
		{
		}
		#endregion
	}
}
