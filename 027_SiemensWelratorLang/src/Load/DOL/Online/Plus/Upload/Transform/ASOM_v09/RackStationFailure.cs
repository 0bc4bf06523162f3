/*
 * Extends ASOM_v08.RackStationFailure by setting Parent to a fresh SWEventDefinition, replacing
 * whatever the base constructor assigned.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class RackStationFailure : ASOM_v08.RackStationFailure
	{
		#region Constructors
		public RackStationFailure()
		{
			Parent = new SWEventDefinition();
		}// RackStationFailure
		#endregion
	}// class RackStationFailure
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
