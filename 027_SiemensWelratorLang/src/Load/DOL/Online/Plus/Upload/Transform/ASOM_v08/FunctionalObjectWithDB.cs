/*
 * Extends ASOM_v07.FunctionalObjectWithDB with a new FunctionalObject as Parent. So one new
 * instance also builds FunctionalObject, Block, DataInterface and SWObject in turn.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class FunctionalObjectWithDB : ASOM_v07.FunctionalObjectWithDB
	{
		#region Constructors
		public FunctionalObjectWithDB()
		{
			Parent = new FunctionalObject();
		}// FunctionalObjectWithDB
		#endregion
	}// class FunctionalObjectWithDB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
