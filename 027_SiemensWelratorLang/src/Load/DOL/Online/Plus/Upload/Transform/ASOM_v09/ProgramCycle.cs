/*
 * Extends ASOM_v08.ProgramCycle with a fresh SWEventDefinition as Parent, which in this namespace
 * links on to EventDefinition.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class ProgramCycle : ASOM_v08.ProgramCycle
	{
		#region Constructors
		public ProgramCycle()
		{
			Parent = new SWEventDefinition();
		}// ProgramCycle
		#endregion
	}// class ProgramCycle
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
