/*
 * Turns PROFIsafe module driver information into a system block. The information's select key is
 * looked up in a fixed table to get the block name. The CPU and that name give the system block's
 * version guid. That guid, as a string, loads the block compiled by the F-engine compiler.
 * SelectResult is inherited unchanged, so the result is chosen as BlockProviderBase chooses it.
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
    /// Gives the module driver block of a PROFIsafe module by its direction, mode and byte layout: the legacy V2 mode
    /// has the F_PSV2_13 blocks, the mode with the 32 bit CRC seed the F_PS_SEEDPASS blocks, or the F_PS_XP blocks
    /// with the XP 1-2-3 layout.
    /// </summary>
    internal class PlusModuleDriverBlockProvider : BlockProviderBase
    {
        public PlusModuleDriverBlockProvider(IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeLibraryBlFactory failsafeLibraryBlFactory,
            IFailsafeLibraryLoader failsafeLibraryLoader, ICompileFeedbackProvider compileFeedbackProvider)
            : base(failsafeObjectFactory, blockService, failsafeKnowHowFactory, failsafeLibraryBlFactory, failsafeLibraryLoader,
                compileFeedbackProvider)
        {
        }

        /// <summary>
        /// Lookups match keys through the key type's Equals and GetHashCode, as the default
        /// dictionary comparer does. Six combinations are listed, and V2 with the layout flag set
        /// has none. For example, Input, V2XP, true gives F_PS_XP_RCV, while Input, V2XP, false
        /// gives F_PS_SEEDPASS_RCV.
        /// </summary>
        private static readonly IDictionary<CoverModuleDriverSelectInformation, string> s_DriverBlockNames =
            new Dictionary<CoverModuleDriverSelectInformation, string>
            {
                { new CoverModuleDriverSelectInformation(Direction.Input, ProfisafeMode.V2, false), "F_PSV2_13_RCV" },
                { new CoverModuleDriverSelectInformation(Direction.Output, ProfisafeMode.V2, false), "F_PSV2_13_SEND" },
                { new CoverModuleDriverSelectInformation(Direction.Input, ProfisafeMode.V2XP, false), "F_PS_SEEDPASS_RCV" },
                { new CoverModuleDriverSelectInformation(Direction.Output, ProfisafeMode.V2XP, false), "F_PS_SEEDPASS_SEND" },
                { new CoverModuleDriverSelectInformation(Direction.Input, ProfisafeMode.V2XP, true), "F_PS_XP_RCV" },
                { new CoverModuleDriverSelectInformation(Direction.Output, ProfisafeMode.V2XP, true), "F_PS_XP_SEND" },
            };

        public override bool ResponsibleFor(BlockInformationBase blockInformationBase)
        {
            // Only a type test: other information, or null, gives false.
            return blockInformationBase is PlusModuleDriverBlockInformation;
        }

        protected override Guid GetVersionGuid(BlockInformationBase blockInformation)
        {
            var driverInformation = (PlusModuleDriverBlockInformation)blockInformation;
            // A combination missing from the table ends in an exception rather than a default
            // block.
            if (!s_DriverBlockNames.TryGetValue(driverInformation.GetModuleDriverSelectInformation(), out var blockName))
            {
                // The message names only direction and mode, so failures that differ only in the
                // layout flag read alike.
                throw new InvalidOperationException("No module driver block is known for direction " + driverInformation.Direction
                                                    + " and PROFIsafe mode " + driverInformation.ProfisafeMode + ".");
            }
            // The chosen block name and the information's CPU select the version guid.
            return GetSystemBlockVersionGuid(driverInformation.FCpu, blockName);
        }

        protected override IFBlock LoadLibraryBlock(BlockInformationBase blockInformation, Guid versionGuid)
        {
            // The compiler is always the F-engine one here, whatever compiler the information
            // might name.
            return ToFBlock(FailsafeLibraryLoader.GetBlockWithTypeOfCompiler(versionGuid.ToString(), blockInformation.FCpu, FEngineCompiler));
        }
    }
}
