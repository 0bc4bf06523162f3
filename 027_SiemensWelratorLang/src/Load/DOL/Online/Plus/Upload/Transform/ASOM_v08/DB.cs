/*
 * Extends ASOM_v07.DB with a new Block as Parent. Here the chain runs DB, Block, DataInterface,
 * SWObject.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class DB : ASOM_v07.DB
	{
		#region Constructors
		public DB()
		{
			Parent = new Block();
		}// DB
		#endregion
	}// class DB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
