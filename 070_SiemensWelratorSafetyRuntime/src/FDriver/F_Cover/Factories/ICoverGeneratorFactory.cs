/*
 * Builds cover generators and the member section mapper. Both generator methods take a
 * forSoftwareCompile flag, and the driver variant also receives the direction, cover module,
 * blocks model and a cached driver blocks service.
 */
using Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.F_Cover;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Entities.Blocks;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Factories
{
    internal interface ICoverGeneratorFactory
    {
        /// <summary>
        /// The returned IDriverCoverGenerator is IDisposable, so the caller owns it and has to
        /// dispose it.
        /// </summary>
        IDriverCoverGenerator CreateDriverCoverGenerator(Direction direction,
            ICoverModule coverModule,
            ICoverDriverBlocksModel coverDriverBlocksModel,
            IDriverBlocksService cachedDriverBlocksService,
            bool forSoftwareCompile);

        IFlexibleF_LinkCoverGenerator CreateCommunicationCoverGenerator(
            IFCommunication fCommunication, bool forSoftwareCompile);

        IMemberSectionToBlockSectionMap CreateMemberSectionToBlockSectionMap();
    }
}
