/*
 * Central factory of the failsafe library business logic. Services such as the blocks provider,
 * cache, loader and block services are exposed as properties. The methods take the block or F-CPU
 * they work on and return an updater, a safety version validator or a project library validator.
 */
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Cover;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Runtime.Library.BusinessLogic.Interfaces;


namespace Siemens.Welrator.Safety.Runtime.Library.Factories
{
	internal interface IFailsafeLibraryBlFactory
	{
		IBlocksProvider BlocksProvider { get; }
		/// <summary>
		/// Keyed by BlockInformationBase, the same type that IBlocksProvider.GetBlock takes.
		/// </summary>
		IFLibElementCache<BlockInformationBase> BlocksCache { get; }
		IFailsafeLibraryLoader FailsafeLibraryLoader { get; }
		ICompilerBlocksService CompilerBlocksService { get; }
		IDriverBlocksService DriverBlocksService { get; }
		ISystemBlocksService SystemBlocksService { get; }
		IFailsafeLibraryCommonServices CommonServices { get; }
		IFailsafeLibraryClassicService ClassicService { get; }
		/// <summary>
		/// Each specifier decides through IsResponsibleFor which channel driver block information
		/// it handles.
		/// </summary>
		IEnumerable<IChannelBlockSpecifier> ChannelBlockSpecifiers { get; }

		IBlockUpdater CreateBlockUpdater(ICommonBlockBase block);

		IFBlockSafetyVersionValidator GetBlockSafetyVersionValidator(IFBlock blockToValidate);

        IPlainLibrarySourceSourceProvider PlainLibrarySourceSourceProvider { get; }

        IProjectLibraryValidator GetProjectLibraryValidator(IFCpu fCpu);

        ILibraryBlockIdentityProvider BlockIdentityProvider { get; }
	}
}
