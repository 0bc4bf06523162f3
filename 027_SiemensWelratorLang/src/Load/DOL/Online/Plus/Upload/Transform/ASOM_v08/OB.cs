/*
 * Extends ASOM_v07.OB with a new FunctionalObjectWithDB as Parent. In this namespace that leads on
 * to FunctionalObject and Block.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class OB : ASOM_v07.OB
	{
		#region Constructors
		public OB()
		{
			Parent = new FunctionalObjectWithDB();
		}// OB
		#endregion
	}// class OB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
