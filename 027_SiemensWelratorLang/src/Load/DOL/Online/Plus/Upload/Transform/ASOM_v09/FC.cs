/*
 * Extends ASOM_v08.FC with a new FunctionalObject as Parent, skipping the WithDB step.
 * Transformator registers it under key 2579.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class FC : ASOM_v08.FC
	{
		#region Constructors
		public FC()
		{
			Parent = new FunctionalObject();
		}// FC
		#endregion
	}// class FC
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
