/*
 * Declares the block generation operations, each returning the created block typed for its kind
 * rather than as a creator. The methods mirror the IBlockCreationFactory creator methods, taking
 * the block a creator works from, such as a function block for an IDB or a cover schema for a
 * cover instance. CleanupBlock takes the same CleanupStrategy used by the factory's cleanuper
 * selection.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;
using ICommunicationCoverInstance = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.ICommunicationCoverInstance;
using IFCodeBlock = Siemens.Welrator.Safety.Interface.FOM.IFCodeBlock;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal interface IBlockGenerationService
    {
        IFCodedBlock CreateEmptyCoded(IFPlainBlock plainBlock);

        /// <summary>
        /// Creates a classic DB.
        /// </summary>
        IFInstanceDataBlock CreateIdb(DbCreationInformation dbCreationInformation);

        IFDataBlock CreateSharedDb(DbCreationInformation dbCreationInformation);

        IFBlock CreateCodeBlock(BlockCreationInformation blockCreationInformation);

        IFOrganisationBlock CreateFob(FobCreationInformation creationInfo);

        IOfflineBlockBase CreateStandardBlock(BlockCreationInformation creationInfo);

        /// <summary>
        /// This overload has no block name. Compare IBlockCreationFactory.CreateSystemDbCreator,
        /// which accepts no name for SystemInfoDb.
        /// </summary>
        IFBlock CreateSystemDB(IFProgram fProgram, SystemDBType dbType);

        /// <summary>
        /// Takes a base block and a name. The factory's system DB creator needs a non-empty name
        /// for GlobalCorrectionDb.
        /// </summary>
        IFBlock CreateSystemDB(IFProgram fProgram, SystemDBType dbType, IFBlock baseBlock, string blockName);

        /// <summary>
        /// The driver IDB is typed as IDriverInstance. inShadow and isInSystemBlocksFolder
        /// correspond to the factory's isShadow and folder flag.
        /// </summary>
        IDriverInstance CreateDriverIdb(IFFunctionBlock fDriver, string idbName, uint baseAddress, int idbNr, bool inShadow, bool isInSystemBlocksFolder);

        IFInstanceDataBlock CreateRtgSysinfo(IFFunctionBlock functionBlock, string rtgSysinfoName);

        IFInstanceDataBlock CreatePlainIDBAsSystemBlock(IFFunctionBlock functionBlock, string idbName);

        IFFunction CreateSystemFunctionInBrivobex(IFCpu fCpu, string blockName, BlockGroup blockGroup);

        IGlobalFIOStatusBlock CreateGlobalFIOStatusBlock(IFCpu fCpu, string blockName);

        IFFunctionBlock CreateEmptyCoverSchema(IFCpu fCpu, string blockName, FBlockIdentity fBlockIdentity, CoverSchemaType coverSchemaType);
        IFCodeBlock CreateCopy(IFCodeBlock source);
        /// <summary>
        /// With Complete the whole block is cleaned up; with any other strategy only its content
        /// is.
        /// </summary>
        void CleanupBlock(IFBlock blockToReinizialize, CleanupStrategy strategy);

        ICommunicationCoverInstance CreateCommunicationInstanceDataBlock(IFFunctionBlock coverSchema, string idbName, int idbNr);

        /// <summary>
        /// The generic type fixes the returned cover instance type, so TCoverInstance must be a
        /// reference type implementing ICoverInstance.
        /// </summary>
        TCoverInstance CreateCoverInstanceDataBlock<TCoverInstance>(IFFunctionBlock coverSchema,
                                                                    string headerName, 
                                                                    Func<IFolder> getFolder,
                                                                    FBlockIdentity blockIdentity, 
                                                                    string idbName, 
                                                                    int idbNr) where TCoverInstance : class, ICoverInstance;
    }
}
