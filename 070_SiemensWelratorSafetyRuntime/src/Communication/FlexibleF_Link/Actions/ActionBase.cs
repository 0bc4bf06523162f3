/*
 * Shared base for the cover actions of F-communications. It holds the cover generator factory,
 * block generation service, block number finder and communication model that derived actions use.
 * It offers helpers to create a communication's cover instance data block, to renumber an existing
 * one, and to find the cover schema that matches a communication. A schema matches only when both
 * sides have a UDT, the UDTs are equal and the directions are equal. Lookup searches the
 * communication cover schemata among the CPU's failsafe extension blocks.
 */
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Factories;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using ICommunicationCoverSchema = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.ICommunicationCoverSchema;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.Actions
{
    internal abstract class ActionBase
    {
        protected ActionBase(ICoverGeneratorFactory coverGeneratorFactory, IBlockGenerationService blockGenerationService, ICompileBlockNumbersFinder blockNumbersFinder, IFCommunicationModel fCommunicationModel)
        {
            CoverGeneratorFactory = coverGeneratorFactory;
            BlockGenerationService = blockGenerationService;
            BlockNumbersFinder = blockNumbersFinder;
            FCommunicationModel = fCommunicationModel;
        }

        protected ICoverGeneratorFactory CoverGeneratorFactory { get; }
        protected IBlockGenerationService BlockGenerationService { get; }
        protected ICompileBlockNumbersFinder BlockNumbersFinder { get; }
        protected IFCommunicationModel FCommunicationModel { get; }


        /// <summary>
        /// Names the new instance data block with the cover instance name derived from the
        /// communication and numbers it with the next free system instance DB number. It builds the
        /// block from the schema's function block and then links it to the communication in the
        /// model. The explicit cast to IFFunctionBlock throws if the schema's block is of another
        /// kind.
        /// </summary>
        protected void DoCreationOfIdb(ICommunicationCoverSchema coverSchema, IFCommunication fCommunication)
        {
            var idbName = FlexibleFLinkConstants.GetCoverInstanceName(fCommunication);
            var blockNumber = BlockNumbersFinder.FindNextFreeSystemBlockNumberWithCompileFeedback(BlockClass.INSTANCE_DB, idbName);
            var idb = BlockGenerationService.CreateCommunicationInstanceDataBlock((IFFunctionBlock)coverSchema.FBlock, idbName, blockNumber);
            FCommunicationModel.AddLinkToCommunicationCoverInstance(fCommunication, idb);
        }

        /// <summary>
        /// Refreshes the block interface of the linked instance block first. The block keeps its
        /// number when that number lies in the CPU's configured data block range. Only a number
        /// outside that range is replaced with the next free system instance DB number.
        /// </summary>
        protected void UpdateCommunicationIdbNumberAndBlockInterface(IFCommunication fCommunication)
        {
            var idb = fCommunication.Instance.FBlock;
            idb.BlockInterface.UpdateBlockInterface();
            var fCpu = idb.FCpu;
            if (fCpu.FProgramSettings.BlockRanges.DataBlocks.Contains(idb.BlockNumber))
                return;

            idb.BlockNumber = BlockNumbersFinder.FindNextFreeSystemBlockNumberWithCompileFeedback(BlockClass.INSTANCE_DB, idb.Name);
        }

        /// <summary>
        /// SingleOrDefault yields null when no schema matches and throws when two or more match, so
        /// at most one schema per UDT and direction is expected on a CPU.
        /// </summary>
        protected bool TryFindCommunicationCoverSchema(IFCommunication fCommunication, out ICommunicationCoverSchema communicationCoverSchema)
        {
            communicationCoverSchema = fCommunication.FCpu.FailsafeProgram.GetAllFExtensionBlocks()
                .OfType<ICommunicationCoverSchema>().SingleOrDefault(t => SchemataMatchesCommunication(fCommunication, t));
            return communicationCoverSchema != null;
        }

        /// <summary>
        /// Returns false whenever either side lacks a UDT, so a communication without a UDT never
        /// matches any schema.
        /// </summary>
        protected bool SchemataMatchesCommunication(IFCommunication fCommunication, ICommunicationCoverSchema fCommunicationSchema)
        {
            return (fCommunication.HasUdt && fCommunicationSchema.HasUdt && fCommunication.Udt.Equals(fCommunicationSchema.Udt) && fCommunication.Direction == fCommunicationSchema.Direction);
        }
    }
}
