/*
 * Generates cover driver blocks for a module handled by a single generator that covers all of its
 * channels, unlike the INOUT generators that each take one direction. Through the
 * DriverCoverGeneratorBase overrides it takes every channel of the cover module with no direction
 * filter, numbers them from offset zero, and places two module driver multi-instances, IN first
 * and then OUT. Each placement needs its own schema lookup through the block numbers finder and
 * its own per-direction instance name from the name generator.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.ReleaseCompanion;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Factories;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Entities.Blocks;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration
{
    /// <summary>
    /// <br/> Creates all necessary blocks for the cover driver.
    /// <br/> It creates module driver instances for both directions of the cover module.
    /// </summary>
    internal class SingleDirectionDriverCoverGenerator : DriverCoverGeneratorBase
    {
        /// <summary>
        /// Forwards all eighteen arguments unchanged to the base class and keeps no state of its
        /// own.
        /// </summary>
        public SingleDirectionDriverCoverGenerator(ICoverCriteria coverCriteria,
            IEnumerable<IMemberInfo> memberInfos,
            IFCpu fCpu, ICoverBlockNameGenerator blockNameGenerator,
            ICoverCriteriaPersistence coverCriteriaPersistence,
            IFDriverFactory driverFactory,
            IDriverBlocksService driverBlocksService,
            IBlockGenerationService blockGenerationService,
            IMemberSectionToBlockSectionMap memberSectionToBlockSectionMap,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            ICoverModule coverModule,
            IFailsafeKnowHowProtection failsafeKnowHowProtection,
            ICoverVariableInitialize driverVariableInitialize,
            ICoverDriverBlocksModel coverDriverBlocksModel,
            IDataMemberResolver dataMemberResolver,
            bool isSoftwareCompile,
            IFailsafeLibraryService libraryService,
            ICompileBlockNumbersFinder blockNumbersFinder)
            : base(coverCriteria, memberInfos, fCpu, blockNameGenerator, coverCriteriaPersistence, driverFactory, driverBlocksService, blockGenerationService, memberSectionToBlockSectionMap, supplementCachingFailsafeObjectFactory, coverModule, failsafeKnowHowProtection, driverVariableInitialize, coverDriverBlocksModel, dataMemberResolver, isSoftwareCompile, libraryService, blockNumbersFinder)
        {
        }

        #region Protected methods

        protected override IEnumerable<ICoverChannel> DirectionRelevantChannels
        {
            get
            {
                // No IsInput or IsOutput filter is applied, so a module with channels in, in, out
                // contributes all three here.
                return m_CoverModule.Channels;
            }
        }

        protected override uint ChannelOffset
        {
            // Zero because all channels of the module belong to this one driver, with no other
            // generator's channels counted before them.
            get { return 0; }
        }

        protected override void CreateModuleDriversMultiInstances(IDriverBlockNumbersFinder blockNumbersFinder)
        {
            // IN is handled first; its schema lookup and placement complete before the OUT
            // direction starts.
            IModuleDriverSchema moduleDriverIn = GetModuleDriverForDirection(Direction.IN, blockNumbersFinder);
            PlaceMultiInstance(moduleDriverIn, m_BlockNameGenerator.GetModuleDriverMultiInstanceNameFor(Direction.IN));

            // The OUT instance gets the OUT-direction name, so it is placed alongside the IN
            // instance rather than under the same name.
            IModuleDriverSchema moduleDriverOut = GetModuleDriverForDirection(Direction.OUT, blockNumbersFinder);
            PlaceMultiInstance(moduleDriverOut, m_BlockNameGenerator.GetModuleDriverMultiInstanceNameFor(Direction.OUT));
        }

        #endregion Protected methods
    }
}
