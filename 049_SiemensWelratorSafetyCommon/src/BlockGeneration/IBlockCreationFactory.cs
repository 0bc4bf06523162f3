/*
 * Declares the creator factory that BlockCreationFactory implements. Its methods return an
 * IBlockCreator, or a more specific creator type, for each kind of safety block, plus a cleanuper
 * for a chosen strategy and the shared classification handler.
 */
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal interface IBlockCreationFactory
    {
        IFBlockCreationClassificationHandler BlockCreationClassificationHandler {get;}

        /// <summary>
        /// The implementation chooses the creator by the plain block's FBlock kind and throws for
        /// unknown kinds.
        /// </summary>
        IBlockCreator CreateCodedCreator(IFPlainBlock plainBlock);

        IBlockCreator CreateIdbCreator(IFCpu fCpu);

        IBlockCreator CreateSystemBlockIdbCreator(IFCpu fCpu);

        IStandardBlockCreator CreateStandardBlockCreator(BlockCreationInformation creationInformation);

        IBlockCreator CreatePlainIdbCreator(IFCpu fCpu, string idbName, IFolder folder, int blockNumber);

        IBlockCreator CreateClassicIdbCreator(IFCpu fCpu, DbCreationInformation info);

        IBlockCreator CreateClassicSharedDbCreator(IFCpu fCpu, DbCreationInformation info);

        IBlockCreator CreateClassicCodeBlockCreator(BlockCreationInformation info);

        IBlockCreator CreateSystemPlainIdbCreator(IFCpu fCpu, string idbName);

        /// <summary>
        /// Callers going through this interface get null for the name by default. The
        /// implementation accepts that only for SystemInfoDb; GlobalCorrectionDb needs a non-empty
        /// name.
        /// </summary>
        IBlockCreator CreateSystemDbCreator(IFProgram fProgram, SystemDBType dbType, string udtBlockName = null);

        /// <summary>
        /// The implementation builds the header name from "FDRI" and the base address in hex, and
        /// picks the folder and the identity from the two flags.
        /// </summary>
        IBlockCreator CreateDriverBlockIdbCreator(IFCpu fCpu, string idbName, uint baseAddress, int idbNr, bool isShadow, bool isInSystemBlocksFolder);
        IBlockCreator CreateFobBlockCreator(FobCreationInformation creationInformation);

        IBlockCreator CreateRtgSysinfoCreator(IFCpu fCpu, string rtgSysInfoName);

        IBlockCreator CreateSystemFunctionInBrivobexCreator(IFCpu fCpu, string blockName, BlockGroup blockGroup);

        IBlockCreator CreateEmptyCoverSchemaCreator(IFCpu fCpu, string blockName, FBlockIdentity fBlockIdentity, CoverSchemaType coverSchemaType);

        IBlockCreator CopyCreator(IFCodeBlock source);

        IGlobalFioStatusBlockCreator CreateGlobalFIOStatusBlockCreator(IFCpu fCpu, string blockName);
        ISystemGeneratedBrivobexBlockSettings CreateSystemGeneratedBrivobexBlockSettings();

        IBlockCreator CreateCommunicationBlockIdbCreator(IFCpu fCpu, string idbName, int idbNr);

        /// <summary>
        /// The header name and identity are fixed at creation, while getFolder is only invoked
        /// later by the creator.
        /// </summary>
        IBlockCreator CreateCoverIdbCreator<TCoverInstance>(IFCpu fCpu,
                                                            string headerName,
                                                            System.Func<IFolder> getFolder,
                                                            FBlockIdentity blockIdentity,
                                                            string idbName,
                                                            int idbNr) where TCoverInstance : class, ICoverInstance;

        /// <summary>
        /// Complete selects full cleanup, and any other strategy selects content cleanup.
        /// </summary>
        IBlockCleanuper CreateBlockCleanuper(CleanupStrategy strategy);
    }
}
