/*
 * Creates the instance data block for a driver cover on top of BlockCreatorBase. The constructor
 * stores delegates for the header name, folder and block identity, which are called on each read,
 * plus a requested block number and a name. InitializeCreationInformationCore fills
 * CreationInformation with a unique name, the folder, the based block as function block, a block
 * number and fixed language, safety and know-how protection flags. CreateBlock then creates the
 * data block against that function block, and GetFomObject wraps the result as TCoverInstance and
 * returns its F-block.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
	/// <summary>
	/// Creates the F-IDB for a driver cover.
	/// </summary>
	/// <typeparam name="TCoverInstance">The type of the cover concept instance</typeparam>
	internal sealed class CoverIdbCreator<TCoverInstance> : BlockCreatorBase
		where TCoverInstance : class, ICoverInstance
	{
		/// <summary>
		/// These delegates are invoked on every access instead of once, so each read of HeaderName,
		/// BlockIdentity or the folder can yield a new value.
		/// </summary>
		private readonly Func<string> m_GetHeaderName;
		private readonly Func<IFolder> m_GetFolder;
		private readonly Func<FBlockIdentity> m_GetBlockIdentity;
		private readonly string m_IdbName;
		private readonly int m_IdbNr;

		internal CoverIdbCreator([NotNull] IFailsafeObjectFactory failsafeObjectFactory, [NotNull] IBlocksFinder blocksFinder, [NotNull] ICompileFeedbackProvider compileFeedbackProvider, [NotNull] IBlockService blockService, [NotNull] IBlockClassificationHeaderDecorator classificationHeaderDecorator, [NotNull] IFCpu fCpu, [NotNull] Func<string> getHeaderName, [NotNull] Func<IFolder> getFolder, [NotNull] Func<FBlockIdentity> getBlockIdentity, int idbNr, string idbName) : 
			base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fCpu)
		{
			m_GetHeaderName = getHeaderName;
			m_GetFolder = getFolder;
			m_GetBlockIdentity = getBlockIdentity;
			m_IdbNr = idbNr;
			m_IdbName = idbName;
		}

		[NotNull]
		protected override string Family => BasedBlock.ExtractEncapsulatedBlock<IBlock>().Header.Family;

		[NotNull]
		protected override string Author => @"FRTG";

		private int GetBlockNumber()
		{
			// The requested number is kept only when it is positive and passes the standard check
			// for a data block. For example, m_IdbNr 0, or a number the check rejects, falls back
			// to a system data block number.
			if (m_IdbNr > 0)
			{
				if (FCpu.FailsafeProgram.GetBlockNumbersFinder(BlockService).StandardCheck(BlockClass.DataBlock, m_IdbNr))
				{
					return m_IdbNr;
				}
			}

			return GetSystemBlockNumber(BlockClass.DataBlock);
		}

		protected override void InitializeCreationInformationCore()
		{
			// m_IdbName is turned into a name template, and FindUniqueBlockName derives the block
			// name from it.
			CreationInformation.BlockName = FindUniqueBlockName(BlockNameTemplate.GetObject(m_IdbName));
			CreationInformation.Folder = GetFolderForIdb();
			CreationInformation.FunctionBlock = BasedBlock;
			CreationInformation.BlockType = BlockType;
			CreationInformation.BlockNumber = GetBlockNumber();
			CreationInformation.ProgrammingLanguage = ProgrammingLanguage.SCLE;
			CreationInformation.IsSafety = true;
			CreationInformation.IsKnowHowProtected = true;
		}

		private IFolder GetFolderForIdb()
		{
			return m_GetFolder();
		}

		protected override void CreateBlock()
		{
			// The function block is set from BasedBlock in InitializeCreationInformationCore, so
			// that step must run first; its core object is passed as the fourth argument.
			Debug.Assert(CreationInformation.FunctionBlock != null);
			CreatedBlock = BlockService.CreateDatablock(CreationInformation.Folder.ExtractEncapsulatedCoreObject(),
				CreationInformation.BlockName,
				CreationInformation.BlockNumber,
				CreationInformation.FunctionBlock.ExtractEncapsulatedCoreObject(),
				CreationInformation.ProgrammingLanguage,
				CreationInformation.InitValues);
		}

		protected override IFBlock GetFomObject()
		{
			// The factory wraps the created block's core object as the cover instance type, and
			// that instance's FBlock is returned.
			return FailsafeObjectFactory.Create<TCoverInstance>(CreatedBlock.CoreObject).FBlock;
		}

		protected override BlockClass BlockType => BlockClass.DataBlock;

		protected override FBlockIdentity BlockIdentity => m_GetBlockIdentity();

		protected override string HeaderName => m_GetHeaderName();
	}
}
