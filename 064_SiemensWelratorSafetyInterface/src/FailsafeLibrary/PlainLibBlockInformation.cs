/*
 * Adds nothing to PlainBlockInformation; being another runtime type, it never equals one.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal class PlainLibBlockInformation : PlainBlockInformation
	{
		public PlainLibBlockInformation()
		{
		}
	}
}
