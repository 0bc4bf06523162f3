/*
 * Extends ASOM_v08.ObjectContainerChanges by setting Parent to a new ASObjectSimple once the base
 * constructor has run, overriding any earlier Parent.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class ObjectContainerChanges : ASOM_v08.ObjectContainerChanges
	{
		#region Constructors
		public ObjectContainerChanges()
		{
			Parent = new ASObjectSimple();
		}// ObjectContainerChanges
		#endregion
	}// class ObjectContainerChanges
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
