/*
 * Extends ASOM_v07.FC with a new FunctionalObject as Parent. Unlike FB, it skips the
 * FunctionalObjectWithDB step and links straight to Block.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class FC : ASOM_v07.FC
	{
		#region Constructors
		public FC()
		{
			Parent = new FunctionalObject();
		}// FC
		#endregion
	}// class FC
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
