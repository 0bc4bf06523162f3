/*
 * Extends ASOM_v08.DB with a new Block as Parent. Transformator registers a DB under key 2574.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class DB : ASOM_v08.DB
	{
		#region Constructors
		public DB()
		{
			Parent = new Block();
		}// DB
		#endregion
	}// class DB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
