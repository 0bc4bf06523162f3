/*
 * Adapts the PLC block service to the safety object model. Each create method turns a safety CPU
 * or folder into its encapsulated core object and has the block service create a code block there.
 * It then wraps the block's core object through the failsafe object factory as the requested
 * safety interface. Both dependencies are injected once and held for the wrapper's lifetime.
 * Moving a block goes through the block's own object context.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;
using Siemens.Welrator.Safety.Model;
using IBlockService = Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService;

namespace Siemens.Welrator.Safety.Tia.TIAIntegration.Wrapper
{
    /// <summary>
    ///     Implementation of the <see cref="IBlockServiceWrapper" />
    /// </summary>
    public class BlockServiceWrapper : IBlockServiceWrapper
    {
        private readonly IBlockService m_BlockService;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        /// <summary>
        ///     Ctor
        /// </summary>
        public BlockServiceWrapper(IBlockService blockService, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_BlockService = blockService;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <inheritdoc />
        IFFunctionBlock IBlockServiceWrapper.CreateFunctionBlock(IFCpu fCpu, string blockName, int blockNumber,
            NameObjectCollection initValues)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            // Function blocks go into the safety compiler blocks folder below the CPU's program
            // block folder.
            Automation.ObjectFrame.ICoreObject folder =
                fCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder.ExtractEncapsulatedCoreObject();
            // The caller chooses the block number, while the block class and the BRIVOBEX language
            // are fixed here.
            var fb =
                m_BlockService.CreateCodeblock(folder, blockName, BlockClass.FB, blockNumber, ProgrammingLanguage.BRIVOBEX,
                    initValues);
            return m_FailsafeObjectFactory.Create<IFFunctionBlock>(fb.CoreObject);
        }

        /// <inheritdoc />
        IFOrganisationBlock IBlockServiceWrapper.CreateFailsafeOrganisationBlock(
            Interface.Common.FobCreationInformation fobCreationInformation, NameObjectCollection initValues)
        {
            if (fobCreationInformation == null)
            {
                throw new ArgumentNullException(nameof(fobCreationInformation));
            }

            // Every creation parameter except initValues comes from the creation information,
            // including folder, block type, number and language.
            Automation.ObjectFrame.ICoreObject folder = fobCreationInformation.Folder.ExtractEncapsulatedCoreObject();
            var fb = m_BlockService.CreateCodeblock(folder, fobCreationInformation.InstanceName,
                fobCreationInformation.BlockType, fobCreationInformation.BlockNumber,
                fobCreationInformation.ProgrammingLanguage, initValues);
            return m_FailsafeObjectFactory.Create<IFOrganisationBlock>(fb.CoreObject);
        }

        /// <inheritdoc />
        IFFunction IBlockServiceWrapper.CreateFFunction(IFCpu fCpu, string instanceName, NameObjectCollection initValues)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            // Unlike CreateFunctionBlock, the number is not passed in. It is the next free system
            // FC number found by the failsafe program's block number finder, which uses the same
            // block service.
            int nextFreeBlockNumer = fCpu.FailsafeProgram.GetBlockNumbersFinder(m_BlockService)
                .FindNextFreeSystemBlockNumer(BlockClass.FC);

            Automation.ObjectFrame.ICoreObject folder =
                fCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder.ExtractEncapsulatedCoreObject();
            var fc =
                m_BlockService.CreateCodeblock(folder, instanceName, BlockClass.FC, nextFreeBlockNumer,
                    ProgrammingLanguage.BRIVOBEX, initValues);
            return m_FailsafeObjectFactory.Create<IFFunction>(fc.CoreObject);
        }

        /// <inheritdoc />
        IGlobalFIOStatusBlock IBlockServiceWrapper.CreateGlobalFIOBlock(IFCpu fCpu, string blockName,
            BlockClass blockType, ProgrammingLanguage programmingLanguage, string blockTypePostfix, NameObjectCollection initValues)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }

            // Global F-IO status blocks go directly into the program block folder, not into the
            // safety compiler blocks subfolder.
            Automation.ObjectFrame.ICoreObject folder = fCpu.ProgamBlockFolder.ExtractEncapsulatedCoreObject();
            //use -1 as default and let this STL handling determine the next free number
            int blockNumber = -1;
            // Name repeats blockName; TypePostfix is handed to the block service together with it
            // and the caller's values as init values.
            initValues["Name"] = blockName;
            // These writes change the caller's collection and overwrite any existing Name or
            // TypePostfix entries. A null initValues fails at these writes, before any block is
            // created.
            initValues["TypePostfix"] = blockTypePostfix;
            ICodeBlock fob = m_BlockService.CreateCodeblock(folder, blockName, blockType, blockNumber,
                programmingLanguage, initValues);

            // A GlobalFIOStatusBlockInfo object is created in the new block's context and linked
            // to the block's core object before the block is wrapped.
            GlobalFIOStatusBlockInfo.CreateInstance(fob.CoreObject.Context, fob.CoreObject)
                .AddLink(GlobalFIOStatusBlockInfo.GlobalFIOStatusBlockToCodeBlock, fob.CoreObject);
            return m_FailsafeObjectFactory.Create<IGlobalFIOStatusBlock>(fob.CoreObject);
        }

        /// <inheritdoc />
        void IBlockServiceWrapper.MoveBlockTo(IOfflineBlockBase block, IFolder destination)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            if (destination == null)
            {
                throw new ArgumentNullException(nameof(destination));
            }

            Automation.ObjectFrame.ICoreObject blockObject = block.ExtractEncapsulatedCoreObject();
            Automation.ObjectFrame.ICoreObject folderObject = destination.ExtractEncapsulatedCoreObject();
            // The move runs on the block's context with a one-element array and the destination
            // folder's core object as the target.
            blockObject.Context.MoveObjects(new[] { blockObject }, folderObject);
        }
    }
}
