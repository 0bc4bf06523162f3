/*
 * Extends ASOM_v08.FunctionalObjectWithDB with a new FunctionalObject as Parent. Here OB and FB
 * both reach FunctionalObject through this class.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class FunctionalObjectWithDB : ASOM_v08.FunctionalObjectWithDB
	{
		#region Constructors
		public FunctionalObjectWithDB()
		{
			Parent = new FunctionalObject();
		}// FunctionalObjectWithDB
		#endregion
	}// class FunctionalObjectWithDB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
