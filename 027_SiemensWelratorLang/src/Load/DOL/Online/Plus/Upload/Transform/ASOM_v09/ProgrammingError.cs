/*
 * Extends ASOM_v08.ProgrammingError by setting Parent to a new SWEventDefinition after the base
 * constructor, overriding any Parent it chose.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class ProgrammingError : ASOM_v08.ProgrammingError
	{
		#region Constructors
		public ProgrammingError()
		{
			Parent = new SWEventDefinition();
		}// ProgrammingError
		#endregion
	}// class ProgrammingError
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
