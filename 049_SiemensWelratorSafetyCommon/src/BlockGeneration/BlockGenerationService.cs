/*
 * Offers one entry point for each kind of failsafe block to create, copy, clean up or classify,
 * and turns each request into a creator taken from an IBlockCreationFactory. A typical method
 * checks its arguments and gets a creator configured with CPU, names, numbers or folders. It then
 * calls Create with the block the new one is based on, or null when there is none, and casts or
 * extracts the extension type the caller expects. CreateIdb also chooses among four instance-DB
 * paths by the code block's kind and role. The factory every call resolves is registered in
 * OnPostAttach.
 */
using System;
using Siemens.Welrator.Safety.Common.Security;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class BlockGenerationService : AbstractDlc, IBlockGenerationService, IFBlockCreationClassificationHandler
	{
		/// <summary>
		/// Process-wide flag, so the assembly set is iterated successfully at most once, however
		/// many service instances attach.
		/// </summary>
		private static bool s_IsLoaded;

		/// <summary>
		/// Resolved again on each access, so it depends on the registration done in OnPostAttach.
		/// </summary>
		private IBlockCreationFactory BlockCreatorFactory => Resolve<IBlockCreationFactory>();

		private BlockGenerationService()
		{
		}

		public IFCodedBlock CreateEmptyCoded(IFPlainBlock plainBlock)
		{
			if (plainBlock == null)
			{
				throw new ArgumentNullException("plainBlock");
			}
			// The plain block's FBlock is the base; the result is null when nothing was created or
			// when the new block's extension is not an IFCodedBlock.
			IFBlock iFBlock = BlockCreatorFactory.CreateCodedCreator(plainBlock).Create(plainBlock.FBlock);
			IFCodedBlock result = null;
			if (iFBlock != null)
			{
				result = (iFBlock.FBlockExtension as IFCodedBlock);
			}
			return result;
		}

		public IFInstanceDataBlock CreateIdb(DbCreationInformation dbCreationInformation)
		{
			if (dbCreationInformation == null)
			{
				throw new ArgumentNullException("dbCreationInformation");
			}
			if (dbCreationInformation.CodeBlock == null)
			{
				throw new ArgumentException("dbCreationInformation.CodeBlock is null");
			}
			// A code block that is not a plus block always takes the classic path; for plus
			// blocks, the extension's role picks the creator.
			if (!dbCreationInformation.CodeBlock.IsPlusBlock)
			{
				return CreateClassicIdb(dbCreationInformation);
			}
			if (dbCreationInformation.CodeBlock.FBlockExtension.Role == BlockMainRole.SystemModificationBlock)
			{
				return CreateSystemBlockIDB(dbCreationInformation.CodeBlock);
			}
			if (dbCreationInformation.CodeBlock.FBlockExtension.Role == BlockMainRole.CoveringBlock)
			{
				return CreateCodedIdb(dbCreationInformation.CodeBlock);
			}
			// Only the standard-block role uses the caller's name, folder and number; the
			// system-modification and covering roles pass just the code block.
			if (dbCreationInformation.CodeBlock.FBlockExtension.Role == BlockMainRole.StandardBlock)
			{
				return CreatePlainIdb(dbCreationInformation.CodeBlock, dbCreationInformation.BlockName, dbCreationInformation.Folder, dbCreationInformation.BlockNumber);
			}
			// Reached by a plus block whose role is none of the three handled above.
			throw new NotSupportedException("creation idb of this type not supported");
		}

		public IFDataBlock CreateSharedDb(DbCreationInformation dbCreationInformation)
		{
			if (dbCreationInformation == null)
			{
				throw new ArgumentNullException("dbCreationInformation");
			}
			// A shared DB is created without a code block, so a set CodeBlock is refused rather
			// than ignored.
			if (dbCreationInformation.CodeBlock != null)
			{
				throw new ArgumentException("dbCreationInformation.CodeBlock is not null");
			}
			// The CPU comes from the target folder and must be an IFCpu because the cast is a hard
			// one; no base block is passed to Create.
			return BlockCreatorFactory.CreateClassicSharedDbCreator((IFCpu)dbCreationInformation.Folder.Cpu, dbCreationInformation).Create(null) as IFDataBlock;
		}

		public IFBlock CreateCodeBlock(BlockCreationInformation blockCreationInfo)
		{
			if (blockCreationInfo == null)
			{
				throw new ArgumentNullException("blockCreationInfo");
			}
			return BlockCreatorFactory.CreateClassicCodeBlockCreator(blockCreationInfo).Create(null);
		}

		public IOfflineBlockBase CreateStandardBlock(BlockCreationInformation blockCreationInfo)
		{
			return BlockCreatorFactory.CreateStandardBlockCreator(blockCreationInfo).Create();
		}

		public IFInstanceDataBlock CreatePlainIDBAsSystemBlock(IFFunctionBlock functionBlock, string idbName)
		{
			if (functionBlock == null)
			{
				throw new ArgumentNullException("functionBlock");
			}
			// The function block is the base of the new instance DB; the as-cast yields null if
			// the created block is of another type.
			return BlockCreatorFactory.CreateSystemPlainIdbCreator(functionBlock.FCpu, idbName).Create(functionBlock) as IFInstanceDataBlock;
		}

		public IDriverInstance CreateDriverIdb(IFFunctionBlock fDriver, string idbName, uint baseAddress, int idbNr, bool isShadow, bool isInSystemBlocksFolder)
		{
			if (fDriver == null)
			{
				throw new ArgumentNullException("fDriver");
			}
			// The driver's own CPU configures the creator, and the created block's IDriverInstance
			// extension is returned.
			return BlockCreatorFactory.CreateDriverBlockIdbCreator(fDriver.FCpu, idbName, baseAddress, idbNr, isShadow, isInSystemBlocksFolder).Create(fDriver).GetFBlockExtension<IDriverInstance>();
		}

		public ICommunicationCoverInstance CreateCommunicationInstanceDataBlock(IFFunctionBlock coverSchema, string idbName, int idbNr)
		{
			if (coverSchema == null)
			{
				throw new ArgumentNullException("coverSchema");
			}
			// F_COM is the header name, and a fixed identity marks the result as a communication
			// cover instance; the folder is passed as a function, so it is looked up only when
			// that function is called.
			return CreateCoverInstanceDataBlock<ICommunicationCoverInstance>(coverSchema, "F_COM", () => coverSchema.FCpu.ProgamBlockFolder.SafetyCommDataBlocksFolder, new FBlockIdentity(BlockMainRole.SystemModificationBlock, BlockOrigin.Siemens, BlockGroup.F_COM, BlockName.F_CommunicationCoverInstance), idbName, idbNr);
		}

		public TCoverInstance CreateCoverInstanceDataBlock<TCoverInstance>(IFFunctionBlock coverSchema, string headerName, Func<IFolder> getFolder, FBlockIdentity blockIdentity, string idbName, int idbNr) where TCoverInstance : class, ICoverInstance
		{
			if (coverSchema == null)
			{
				throw new ArgumentNullException("coverSchema");
			}
			// TCoverInstance selects both the creator and the extension taken from the created
			// block.
			return BlockCreatorFactory.CreateCoverIdbCreator<TCoverInstance>(coverSchema.FCpu, headerName, getFolder, blockIdentity, idbName, idbNr).Create(coverSchema).GetFBlockExtension<TCoverInstance>();
		}

		public IFOrganisationBlock CreateFob(FobCreationInformation creationInfo)
		{
			// A created block that is not an IFOrganisationBlock makes this cast throw.
			return (IFOrganisationBlock)BlockCreatorFactory.CreateFobBlockCreator(creationInfo).Create(null);
		}

		public IFBlock CreateSystemDB(IFProgram fProgram, SystemDBType dbType)
		{
			// No block name and no base block are given here; the overload below supplies both.
			return BlockCreatorFactory.CreateSystemDbCreator(fProgram, dbType, null).Create(null);
		}

		public IFBlock CreateSystemDB(IFProgram fProgram, SystemDBType dbType, IFBlock baseBlock, string blockName)
		{
			return BlockCreatorFactory.CreateSystemDbCreator(fProgram, dbType, blockName).Create(baseBlock);
		}

		public IFInstanceDataBlock CreateRtgSysinfo(IFFunctionBlock functionBlock, string rtgSysinfoName)
		{
			if (functionBlock == null)
			{
				throw new ArgumentNullException("functionBlock");
			}
			return (IFInstanceDataBlock)BlockCreatorFactory.CreateRtgSysinfoCreator(functionBlock.FCpu, rtgSysinfoName).Create(functionBlock);
		}

		public IFFunction CreateSystemFunctionInBrivobex(IFCpu fCpu, string blockName, BlockGroup blockGroup)
		{
			return (IFFunction)BlockCreatorFactory.CreateSystemFunctionInBrivobexCreator(fCpu, blockName, blockGroup).Create(null);
		}

		public IGlobalFIOStatusBlock CreateGlobalFIOStatusBlock(IFCpu fCpu, string blockName)
		{
			// This creator is driven through its own creation method instead of Create.
			return BlockCreatorFactory.CreateGlobalFIOStatusBlockCreator(fCpu, blockName).CreateGlobalFioStatusBlock();
		}

		public IFFunctionBlock CreateEmptyCoverSchema(IFCpu fCpu, string blockName, FBlockIdentity fBlockIdentity, CoverSchemaType coverSchemaType)
		{
			return (IFFunctionBlock)BlockCreatorFactory.CreateEmptyCoverSchemaCreator(fCpu, blockName, fBlockIdentity, coverSchemaType).Create(null);
		}

		public IFCodeBlock CreateCopy(IFCodeBlock source)
		{
			// The source both configures the copy creator and is passed to Create as the base.
			return (IFCodeBlock)BlockCreatorFactory.CopyCreator(source).Create(source);
		}

		public void CleanupBlock(IFBlock blockToCleanup, CleanupStrategy strategy)
		{
			// The strategy selects the cleanup object, which then receives the block.
			BlockCreatorFactory.CreateBlockCleanuper(strategy).Cleanup(blockToCleanup);
		}

		public FBlockIdentity ClassifyBlock(Siemens.Automation.ObjectFrame.ICoreObject block)
		{
			// Classification is delegated to the handler the factory provides.
			return BlockCreatorFactory.BlockCreationClassificationHandler.ClassifyBlock(block);
		}

		public void SetAdditionalInformation(Siemens.Automation.ObjectFrame.ICoreObject block)
		{
		}

		private IFInstanceDataBlock CreateCodedIdb(IFFunctionBlock functionalBlock)
		{
			if (functionalBlock == null)
			{
				throw new ArgumentNullException("functionalBlock");
			}
			return BlockCreatorFactory.CreateIdbCreator(functionalBlock.FCpu).Create(functionalBlock) as IFInstanceDataBlock;
		}

		private IFInstanceDataBlock CreatePlainIdb(IFFunctionBlock fFunctionBlock, string idbName, IFolder folder, int idbNumber)
		{
			if (fFunctionBlock == null)
			{
				throw new ArgumentNullException("fFunctionBlock");
			}
			if (folder == null)
			{
				// A standard-role plus block without a folder therefore makes CreateIdb throw
				// ArgumentNullException.
				throw new ArgumentNullException("folder");
			}
			return BlockCreatorFactory.CreatePlainIdbCreator(fFunctionBlock.FCpu, idbName, folder, idbNumber).Create(fFunctionBlock) as IFInstanceDataBlock;
		}

		private IFInstanceDataBlock CreateSystemBlockIDB(IFFunctionBlock functionalBlock)
		{
			if (functionalBlock == null)
			{
				throw new ArgumentNullException("functionalBlock");
			}
			return BlockCreatorFactory.CreateSystemBlockIdbCreator(functionalBlock.FCpu).Create(functionalBlock) as IFInstanceDataBlock;
		}

		private IFInstanceDataBlock CreateClassicIdb(DbCreationInformation dbCreationInfo)
		{
			if (dbCreationInfo == null)
			{
				throw new ArgumentNullException("dbCreationInfo");
			}
			// The classic path takes the CPU from the code block and gives the whole creation info
			// to the creator.
			return BlockCreatorFactory.CreateClassicIdbCreator(dbCreationInfo.CodeBlock.FCpu, dbCreationInfo).Create(dbCreationInfo.CodeBlock) as IFInstanceDataBlock;
		}

		protected override void OnPostAttach()
		{
			// The iterator's result becomes the flag, so after an unsuccessful iteration the next
			// attach tries again.
			if (!s_IsLoaded)
			{
				AssemblyIterator assemblyIterator = new AssemblyIterator();
				s_IsLoaded = assemblyIterator.IterateOverAssemblySet(CommonLoader.AssembliesGlobal);
			}
			// Registration happens on every attach, whether or not the loading step above runs.
			Register<IBlockCreationFactory, BlockCreationFactory>();
		}
	}
}
