/*
 * Supplies the channel driver block for a ChannelDriverBlockInformation within the base provider's
 * GetBlock flow. The version guid is found in two steps. First, the factory's channel block
 * specifiers are asked in order, and the first that matches the channel direction, data type and
 * qualifier need names the block. Then the know-how gives that system block's version for the CPU.
 * A block not already in the safety resources is copied with the F-engine compiler, and callers
 * get its failsafe extension, the base default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Runtime.Library.Factories;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    /// <summary>
    /// Gives the channel driver block of a channel type: the first channel block specifier of the factory that is
    /// responsible for the information names the system block.
    /// </summary>
    internal class ChannelDriverBlockProvider : BlockProviderBase
    {
        public ChannelDriverBlockProvider(IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeLibraryBlFactory failsafeLibraryBlFactory,
            IFailsafeLibraryLoader failsafeLibraryLoader, ICompileFeedbackProvider compileFeedbackProvider)
            : base(failsafeObjectFactory, blockService, failsafeKnowHowFactory, failsafeLibraryBlFactory, failsafeLibraryLoader,
                compileFeedbackProvider)
        {
        }

        public override bool ResponsibleFor(BlockInformationBase blockInformationBase)
        {
            return blockInformationBase is ChannelDriverBlockInformation;
        }

        protected override Guid GetVersionGuid(BlockInformationBase blockInformation)
        {
            var channelDriverBlockInformation = (ChannelDriverBlockInformation)blockInformation;
            // The first match in the factory's order wins: a BOOL input with NeedChannelQualifiers
            // false matches only F_8BOOL_INPUT_NC, and an INT output matches F_INT_OUTPUT either
            // way, as its flag is null. No match, an invalid channel type included, throws instead
            // of returning null.
            var specifier = FailsafeLibraryBlFactory.ChannelBlockSpecifiers.FirstOrDefault(t => t.IsResponsibleFor(channelDriverBlockInformation))
                            ?? throw new InvalidOperationException("No channel driver block is known for channels of type "
                                                                   + channelDriverBlockInformation.FChannelType.DataType + ".");
            // Throws when the know-how has no block of that name for the CPU.
            return GetSystemBlockVersionGuid(channelDriverBlockInformation.FCpu, specifier.BlockName);
        }

        protected override IFBlock LoadLibraryBlock(BlockInformationBase blockInformation, Guid versionGuid)
        {
            // Channel drivers are copied as F-engine blocks, not with the plain compiler.
            return ToFBlock(FailsafeLibraryLoader.GetBlockWithTypeOfCompiler(versionGuid.ToString(), blockInformation.FCpu, FEngineCompiler));
        }
    }
}
