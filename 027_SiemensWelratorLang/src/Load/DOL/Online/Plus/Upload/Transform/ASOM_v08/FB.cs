/*
 * Extends ASOM_v07.FB with a new FunctionalObjectWithDB as Parent. Here that links on to
 * FunctionalObject, then Block.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class FB : ASOM_v07.FB
	{
		#region Constructors
		public FB()
		{
			Parent = new FunctionalObjectWithDB();
		}// FB
		#endregion
	}// class FB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
