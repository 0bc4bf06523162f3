/*
 * Extends ASOM_v07.ACCcommunicationOB by giving each instance a new OB as Parent. In this
 * namespace that OB then links on to a FunctionalObjectWithDB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v07;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
{
	internal class ACCcommunicationOB : ASOM_v07.ACCcommunicationOB
	{
		#region Constructors
		public ACCcommunicationOB()
		{
			Parent = new OB();
		}// ACCcommunicationOB
		#endregion
	}// class ACCcommunicationOB
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08
