/*
 * Extends ASOM_v08.QArea with a new ControllerArea as Parent. Transformator registers it under key
 * 2621.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class QArea : ASOM_v08.QArea
	{
		#region Constructors
		public QArea()
		{
			Parent = new ControllerArea();
		}// QArea
		#endregion
	}// class QArea
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
