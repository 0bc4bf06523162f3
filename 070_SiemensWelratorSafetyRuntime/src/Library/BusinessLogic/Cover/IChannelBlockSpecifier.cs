/*
 * Pairs a block name with a test of whether the specifier handles a given channel driver block
 * information.
 */
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Runtime.Cover.BusinessLogic.CoverGeneration.DriverGeneration;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover
{
	internal interface IChannelBlockSpecifier
	{
		string BlockName { get; }
		bool IsResponsibleFor(ChannelDriverBlockInformation blockInformation);
	}
}
