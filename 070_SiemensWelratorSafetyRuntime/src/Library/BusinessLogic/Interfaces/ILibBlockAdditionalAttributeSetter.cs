/*
 * Applies a block identity assignment to a core object block.
 * ILibraryBlockIdentityProvider.SetAdditionalInformation takes the same block but with an IECPL
 * info facade instead.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow.Assignment;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Interfaces
{
	internal interface ILibBlockAdditionalAttributeSetter
	{
		void SetInformation(ICoreObject block, IFBlockIdentityAssignment additionalInformation);
	}
}
