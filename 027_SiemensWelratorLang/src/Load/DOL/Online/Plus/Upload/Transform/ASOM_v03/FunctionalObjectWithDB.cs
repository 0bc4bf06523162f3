/*
 * Inherits the v02 FunctionalObjectWithDB unchanged except that its parent transformer is a new
 * v03 FunctionalObject.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03
{
	internal class FunctionalObjectWithDB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02.FunctionalObjectWithDB
	{
		public FunctionalObjectWithDB()
		{
			this.Parent = new FunctionalObject();
		}
	}
}
