/*
 * Extends ASOM_v07.ConstantsGlobal by setting Parent to a new SWObject once the base constructor
 * has finished, overwriting any earlier Parent value.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class ConstantsGlobal : ASOM_v07.ConstantsGlobal
	{
		#region Constructors
		public ConstantsGlobal()
		{
			Parent = new SWObject();
		}// ConstantsGlobal
		#endregion
	}// class ConstantsGlobal
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
