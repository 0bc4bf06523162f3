/*
 * Extends ASOM_v08.TypeInstanceMapping with a new SWObject as Parent. Transformator keys it by the
 * RID that RidService returns.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class TypeInstanceMapping : ASOM_v08.TypeInstanceMapping
	{
		#region Constructors
		public TypeInstanceMapping()
		{
			Parent = new SWObject();
		}// TypeInstanceMapping
		#endregion
	}// class TypeInstanceMapping
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
