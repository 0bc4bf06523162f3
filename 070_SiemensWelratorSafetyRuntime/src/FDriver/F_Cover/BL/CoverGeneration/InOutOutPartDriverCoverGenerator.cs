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
    /// <br/> Creates all necessary blocks for cover driver for outbounds on INOUT modules.
    /// <br/> Together with the "InPart"-driver it is a combination of cover drivers for INOUT modules.
    /// </summary>
    internal class InOutOutPartDriverCoverGenerator : DriverCoverGeneratorBase
    {
        /// <summary>
        /// All dependencies are passed through unchanged to the base generator; this class only
        /// supplies the direction-specific channel filter, offset, instance placement and user
        /// visibility.
        /// </summary>
        public InOutOutPartDriverCoverGenerator(ICoverCriteria coverCriteria,
            IEnumerable<IMemberInfo> memberInfos, IFCpu fCpu,
            ICoverBlockNameGenerator blockNameGenerator, ICoverCriteriaPersistence coverCriteriaPersistence,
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

        #region Protected Methods

        /// <summary>
        /// Outbound direction is relevant here, as this is the "outpart" driver.
        /// </summary>
        protected override IEnumerable<ICoverChannel> DirectionRelevantChannels
        {
            get
            {
                // Only output channels of the module belong to this driver; input channels are
                // handled by the "inpart" generator.
                return m_CoverModule.Channels.Where(t => t.Channel.IsOutput);
            }
        }

        /// <summary>
        /// The channels of this driver are counted after the input channels of the "inpart"-driver.
        /// </summary>
        protected override uint ChannelOffset
        {
            // Example: a module with 4 input and 2 output channels gives an offset of 4, so the
            // output channels continue the numbering after the inputs instead of colliding with
            // them. The count is taken on every access, so it reflects the module's current
            // channels.
            get { return (uint)m_CoverModule.Channels.Count(t => t.Channel.IsInput); }
        }

        /// <summary>
        /// Places only the outbound module driver instance, which pairs with the inbound instance
        /// placed by the "inpart" generator.
        /// </summary>
        protected override void CreateModuleDriversMultiInstances(IDriverBlockNumbersFinder blockNumbersFinder)
        {
            IModuleDriverSchema moduleDriverOut = GetModuleDriverForDirection(Direction.OUT, blockNumbersFinder);
            PlaceMultiInstance(moduleDriverOut, m_BlockNameGenerator.GetModuleDriverMultiInstanceNameFor(Direction.OUT));
        }

        /// <summary>
        /// This driver is limited - it should be inaccessible for the user.
        /// </summary>
        /// <param name="memberInfo">MemberInformation</param>
        /// <returns>False, because this driver should not be plain for the user.</returns>
        protected override bool IsPlainForUser(IMemberInfo memberInfo)
        {
            // Always false for every member, regardless of the member information passed in.
            return false;
        }

        #endregion
    }
}
