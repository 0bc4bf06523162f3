/*
 * Extends ASOM_v07.Block with a new DataInterface as Parent. In this namespace that continues the
 * chain to a new SWObject.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class Block : ASOM_v07.Block
	{
		#region Constructors
		public Block()
		{
			Parent = new DataInterface();
		}// Block
		#endregion
	}// class Block
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
