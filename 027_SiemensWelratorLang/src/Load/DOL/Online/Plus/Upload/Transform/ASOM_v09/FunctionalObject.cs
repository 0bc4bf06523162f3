/*
 * Extends ASOM_v08.FunctionalObject with a new Block as Parent. FC and FunctionalObjectWithDB in
 * this namespace both chain through it.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class FunctionalObject : ASOM_v08.FunctionalObject
	{
		#region Constructors
		public FunctionalObject()
		{
			Parent = new Block();
		}// FunctionalObject
		#endregion
	}// class FunctionalObject
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
