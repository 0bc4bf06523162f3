/*
 * Open mode fixed to read-only. It is built either with a given descriptor or, through the
 * parameterless constructor, with an empty descriptor.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;

namespace Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure
{
	internal class AcpReadOnlyOpenMode : OpenModeBase
	{
		internal AcpReadOnlyOpenMode(OpenModeDescriptor descriptor)
			: base(OpenMode.ReadOnly, descriptor)
		{
		}

		internal AcpReadOnlyOpenMode()
			: base(OpenMode.ReadOnly, new EmptyOpenModeDescriptor())
		{
		}
	}
}
