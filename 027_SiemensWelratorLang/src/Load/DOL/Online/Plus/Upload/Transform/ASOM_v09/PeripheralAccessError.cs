/*
 * Extends ASOM_v08.PeripheralAccessError with a new SWEventDefinition as Parent. Transformator
 * registers this class under key 2046.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class PeripheralAccessError : ASOM_v08.PeripheralAccessError
	{
		#region Constructors
		public PeripheralAccessError()
		{
			Parent = new SWEventDefinition();
		}// PeripheralAccessError
		#endregion
	}// class PeripheralAccessError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
