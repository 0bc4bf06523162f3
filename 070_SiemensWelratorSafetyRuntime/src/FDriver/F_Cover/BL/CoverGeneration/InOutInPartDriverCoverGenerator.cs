/*
 * Generates the cover driver blocks for the input half of an INOUT module, the output half being
 * handled by a separate out-part generator. It adds no state and plugs into
 * DriverCoverGeneratorBase through three overrides: the channel filter keeps only input channels,
 * the channel offset is zero so these channels are numbered from the start, and only the IN module
 * driver multi-instance is placed. The out-part generator sets its offset to the count of input
 * channels, so the two halves number their channels one after the other.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Extensions;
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
    /// <br/> Creates all necessary blocks for cover driver for inbounds on INOUT modules.
    /// <br/> Together with the "OutPart"-driver it is a combination of cover drivers for INOUT modules.
    /// </summary>
    internal class InOutInPartDriverCoverGenerator : DriverCoverGeneratorBase
    {

        /// <summary>
        /// Forwards all eighteen arguments unchanged to the base class; any change to the base
        /// signature must be mirrored here and in the sibling generators.
        /// </summary>
        public InOutInPartDriverCoverGenerator(ICoverCriteria coverCriteria,
            IEnumerable<IMemberInfo> memberInfos, IFCpu fCpu,
            ICoverBlockNameGenerator blockNameGenerator,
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

        /// <summary>
        /// Inbound direction is relevant here, as this is the "inpart" driver.
        /// </summary>
        protected override IEnumerable<ICoverChannel> DirectionRelevantChannels
        {
            get
            {
                // Evaluated lazily on each enumeration. Example: a module with channels in, in,
                // out yields the two input channels here, while the out-part generator takes the
                // single output channel.
                return m_CoverModule.Channels.Where(t => t.Channel.IsInput);
            }
        }

        protected override uint ChannelOffset
        {
            // Input channels start at zero; with three input channels, the out-part generator's
            // channels would begin at offset 3.
            get { return 0; }
        }

        protected override void CreateModuleDriversMultiInstances(IDriverBlockNumbersFinder blockNumbersFinder)
        {
            // The IN schema is looked up through the block numbers finder first, then placed under
            // the IN multi-instance name from the name generator.
            IModuleDriverSchema moduleDriverIn = GetModuleDriverForDirection(Direction.IN, blockNumbersFinder);
            PlaceMultiInstance(moduleDriverIn, m_BlockNameGenerator.GetModuleDriverMultiInstanceNameFor(Direction.IN));
        }
    }
}
