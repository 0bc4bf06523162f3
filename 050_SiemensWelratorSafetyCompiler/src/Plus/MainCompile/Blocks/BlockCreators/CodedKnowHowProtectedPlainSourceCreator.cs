/*
 * Handles user plain source blocks that are know-how protected. It never creates or deletes code:
 * it collects the existing valid coded and, for a main safety function, the codeds of that coded's
 * instance data blocks. Interfaces are rebuilt only when the protection is unlocked, and block
 * numbers are updated for every collected coded. HandledPlain reports the plains that CreateFrom
 * has processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks.BlockCreators
{
    internal class CodedKnowHowProtectedPlainSourceCreator : ICodedBlockCreator
    {
        private readonly IInterfaceCreator m_InterfaceCreator;
        private readonly IBlockNumbersUpdater m_BlockNumbersUpdater;
        /// <summary>
        /// A set, so passing the same plain to CreateFrom again does not grow it.
        /// </summary>
        private readonly HashSet<IFPlainBlock> m_HandledPlainBlocks = new HashSet<IFPlainBlock>();

        public CodedKnowHowProtectedPlainSourceCreator(IInterfaceCreator interfaceCreator, IBlockNumbersUpdater blockNumbersUpdater)
        {
            m_InterfaceCreator = interfaceCreator;
            m_BlockNumbersUpdater = blockNumbersUpdater;
        }

        public bool HandlesPlain(IFPlainBlock plainBlock)
        {
            if (plainBlock == null)
            {
                throw new ArgumentNullException("plainBlock");
            }

            // All three conditions must hold: the plain comes from the user, is a plain source
            // block and its FBlock extension carries the know-how protection flag.
            return plainBlock.Origin == BlockOrigin.User && plainBlock is IFPlainSourceBlock && plainBlock.FBlock.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected;
        }

        public bool HandledPlain(IFPlainBlock plainBlock)
        {
            if (plainBlock == null)
            {
                throw new ArgumentNullException("plainBlock");
            }

            return m_HandledPlainBlocks.Contains(plainBlock);
        }

        public IEnumerable<IFCodedBlock> CreateFrom(IFPlainBlock plainBlock)
        {
            if (plainBlock == null)
            {
                throw new ArgumentNullException("plainBlock");
            }

            // GetCodedBlocks is an iterator, so its bookkeeping and its possible exception only
            // happen here, when ToList enumerates it.
            var result = GetCodedBlocks(plainBlock).ToList();
            if (plainBlock.IsPlainCodeBlockUserKnowHowProtectedAndUnLocked)
            {
                // Codeds without a plain block are left out of interface creation.
                foreach (var codedBlock in result.Where(t => t.HasPlainBlock))
                {
                    m_InterfaceCreator.CreateInterface(codedBlock);
                }
            }
            
            result.ForEach(t => m_BlockNumbersUpdater.UpdateBlockNumber(t.FBlock));
            return result;
        }

        private IEnumerable<IFCodedBlock> GetCodedBlocks(IFPlainBlock plainBlock)
        {
            // Runs before the validity check, so a plain that later throws is still recorded as
            // handled.
            m_HandledPlainBlocks.Add(plainBlock);
            if (plainBlock.HasCodedBlock && plainBlock.CodedBlock.IsValid)
            {
                yield return plainBlock.CodedBlock;
            
                foreach (var codedBlock in CodedIdbsOfCodedMainsafetyFcs(plainBlock))
                {
                    yield return codedBlock;
                }
            }
            else
            {
                // A protected plain needs a valid coded that already exists, because this creator
                // cannot generate one.
                throw new InvalidOperationException("No Coded found for khp plain: " + plainBlock.FBlock.BlockName);
            }
        }

        private IEnumerable<IFCodedBlock> CodedIdbsOfCodedMainsafetyFcs(IFPlainBlock plainBlock)
        {
            if (IsMainSafetyFunction(plainBlock))
            {
                // The coded of the main safety function is cast to a function block, and each of
                // its instance data blocks contributes its coded extension.
                return ((IFFunctionBlock)plainBlock.CodedBlock.FBlock).InstanceDataBlocks.Select(t => t.GetFBlockExtension<IFCodedBlock>());
            }
            return Enumerable.Empty<IFCodedBlock>();
        }

        private bool IsMainSafetyFunction(IFPlainBlock plainBlock)
        {
            // A plain counts as the main safety function when it is a function and any runtime
            // group names it as its main safety block.
            return plainBlock.FBlock is IFFunction && plainBlock.FBlock.FCpu.FailsafeProgram.Runtimegroups.Any(t => t.MainBlocks.HasMainSafetyBlock && t.MainBlocks.MainSafetyBlock.Equals(plainBlock.FBlock));
        }
    }
}
