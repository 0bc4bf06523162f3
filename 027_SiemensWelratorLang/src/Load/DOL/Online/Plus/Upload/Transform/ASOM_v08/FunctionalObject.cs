/*
 * Extends ASOM_v07.FunctionalObject with a new Block as Parent. In this namespace the chain
 * continues through DataInterface to SWObject.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class FunctionalObject : ASOM_v07.FunctionalObject
	{
		#region Constructors
		public FunctionalObject()
		{
			Parent = new Block();
		}// FunctionalObject
		#endregion
	}// class FunctionalObject
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
