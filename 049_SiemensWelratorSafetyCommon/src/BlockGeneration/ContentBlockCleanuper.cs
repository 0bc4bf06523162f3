/*
 * Cleans up a block according to its kind instead of always deleting it. Code blocks are kept but
 * lose their code, compile signature and interface fingerprint, and then get the BRIVOBEX settings
 * applied again. Instance data blocks whose HasFunctionBlock is false are deleted. Driver
 * instances either get their periphery instance data block name repaired, when the cover has a
 * module, or are deleted. Know-how protection decides whether a code block is unlocked and
 * relocked around the cleanup, and coded blocks of connected library types outside edit mode are
 * skipped.
 */
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	internal class ContentBlockCleanuper : IBlockCleanuper
	{
		private readonly IBlockCreationFactory m_BlockCreatorFactory;
		private readonly IFDriverService m_DriverService;
		private readonly IUserKnowHowProtectionStorageService m_KhpServive;
		private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;
		private readonly ICodeBlockCleaner m_CodeBlockCleaner;

		public ContentBlockCleanuper(IBlockCreationFactory blockCreatorFactory, IFDriverService driverService, IUserKnowHowProtectionStorageService khpServive, IFailsafeKnowHowProtection failsafeKnowHowProtection, ICodeBlockCleaner codeBlockCleaner)
		{
			m_BlockCreatorFactory = blockCreatorFactory;
			m_DriverService = driverService;
			m_KhpServive = khpServive;
			m_FailsafeKnowHowProtection = failsafeKnowHowProtection;
			m_CodeBlockCleaner = codeBlockCleaner;
		}

		public void Cleanup(IFBlock blockToCleanup)
		{
			// The checks run in this order and each branch returns, so a code block never reaches
			// the instance or driver checks.
			if (blockToCleanup is IFCodeBlock)
			{
				CleanupCodedCodeBlock(blockToCleanup);
				return;
			}

			var instanceDataBlock = blockToCleanup as IFInstanceDataBlock;
			// An instance data block that still has a function block is not deleted here and falls
			// through to the driver check.
			if (instanceDataBlock != null && !instanceDataBlock.HasFunctionBlock)
			{
				instanceDataBlock.Delete();
				return;
			}

			// A block that matches none of the three cases is left untouched.
			if (blockToCleanup.FBlockExtension is IDriverInstance)
			{
				CleanupDriverInstance(blockToCleanup);
			}
		}

		private void CleanupDriverInstance(IFBlock blockToCleanup)
		{
			var driverInstance = (IDriverInstance)blockToCleanup.FBlockExtension;
			var coverInstance = driverInstance.GetDriverConceptInstance<IDriverCoverInstance>();
			// With a module the driver instance is kept and only the periphery instance data block
			// name is repaired; without one the driver instance is deleted.
			if (coverInstance.HasModule)
			{
				var module = coverInstance.Module.Module;
				m_DriverService.RepairPeripheryInstanceDataBlockName(module.FCpu, module);
				return;
			}

			driverInstance.Delete();
		}

		private void CleanupCodedCodeBlock(IFBlock blockToCleanup)
		{
			var codeBlock = (IFCodeBlock)blockToCleanup;
			// codedBlock is null when the extension is not a coded system block; both helper
			// checks then return false and the block takes the unlock-and-relock path.
			var codedBlock = blockToCleanup.FBlockExtension as IFCodedSystemBlock;
			if (IsCodedLibraryBlockNotInEditMode(codedBlock))
			{
				return;
			}

			// Applies only on a CPU whose type information is Plus and whose plain block's user
			// protection is unlocked. The code is deleted without unlocking, and the know-how
			// protection data of the plain and coded blocks is removed afterward.
			if (IsCodedWithUnlockedKhpPlainBlock(blockToCleanup, codedBlock))
			{
				CleanupBlock(codeBlock);
				m_KhpServive.RemoveKnowHowProtectionInformationPlainAndCoded(codedBlock.PlainBlock);
				return;
			}

			CleanupBlockWithLocking(codeBlock);
		}

		private static bool IsCodedWithUnlockedKhpPlainBlock(IFBlock blockToCleanup, IFCodedSystemBlock codedBlock)
		{
			return codedBlock != null
				&& blockToCleanup.FCpu.TypeInformation.IsPlus
				&& blockToCleanup.FBlockExtension.IsPlainCodeBlockUserKnowHowProtectedAndUnLocked;
		}

		private static bool IsCodedLibraryBlockNotInEditMode(IFCodedSystemBlock codedBlock)
		{
			if (codedBlock == null)
			{
				return false;
			}

			var typeLibraryConnection = codedBlock.PlainBlock.GetFBlock<IFCodeBlock>().TypeLibraryConnection;
			// True only when the plain block is connected to a type library and not in edit mode;
			// such blocks are left entirely as they are.
			return typeLibraryConnection.IsConnected && !typeLibraryConnection.IsInEditMode;
		}

		private void CleanupBlockWithLocking(IFCodeBlock blockToCleanup)
		{
			// If unlocking fails, nothing is cleaned. The finally block relocks the block even
			// when the cleanup throws.
			if (m_FailsafeKnowHowProtection.UnlockBlock(blockToCleanup))
			{
				try
				{
					CleanupBlock(blockToCleanup);
				}
				finally
				{
					m_FailsafeKnowHowProtection.LockBlock(blockToCleanup);
				}
			}
		}

		private void CleanupBlock(IFCodeBlock blockToCleanup)
		{
			m_CodeBlockCleaner.DeleteCode(blockToCleanup);
			blockToCleanup.CompileSignature = 0;
			// The fingerprint is cleared only for extensions that implement
			// IBlockInterfaceFingerprint; other extensions are passed over.
			var interfaceFingerprint = blockToCleanup.FBlockExtension as IBlockInterfaceFingerprint;
			if (interfaceFingerprint != null)
			{
				interfaceFingerprint.CodeGenerationBlockInterfaceFingerprint = string.Empty;
			}

			// The BRIVOBEX settings are reapplied because deleting the code can reset them.
			m_BlockCreatorFactory.CreateSystemGeneratedBrivobexBlockSettings().ApplyCodeBlockSettings(blockToCleanup);
		}
	}
}
