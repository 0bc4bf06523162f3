/*
 * Estimates a block's local data size in bytes as 312, plus 8 per path number, plus the coded size
 * of its temporary variables, and stores the result in the block's IFPlainSourceBlock extension.
 * The path number comes either from the context's MaxPathNumber, filled during BlockChecker's
 * walk, or from a scan of the given content's nodes. Know-how protected blocks are not recomputed;
 * their stored size is returned as it is.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal class LocalDataSizeCalculator
    {
        /// <summary>
        /// The content overload only ever raises this value, so it starts from zero only on a fresh
        /// instance; MaxLocalDataSizeCallStackDeterminer creates a new instance for each block.
        /// </summary>
        private uint m_PathNumber;

        private const uint BaseLocalDataSizeAccount = 312;
        private const uint PathNumberFactor = 8;

        public uint CalculateLocalData(ISemanticContext context)
        {
            m_PathNumber = context.MaxPathNumber;
            return GetLocalDataSize(context.CurrentFBlock);
        }

        public uint CalculateLocalData(IPlainSourceBlockContent content)
        {
            foreach (IFNet net in content.Nets)
            {
                foreach (IFNode node in net.FNodes)
                {
                    m_PathNumber = Math.Max(m_PathNumber, (uint)node.PathNumber);
                }
            }

            return GetLocalDataSize(content.FPlainSourceBlock.FBlock);
        }

        private uint GetLocalDataSize(IFBlock fBlock)
        {
            IFPlainSourceBlock plainSourceBlock = fBlock.GetFBlockExtension<IFPlainSourceBlock>();
            if (plainSourceBlock.IsPlainCodeBlockUserKnowHowProtected)
            {
                return plainSourceBlock.LocalDataByteSize;
            }

            uint localDataSize = AccountLocalDataSize(fBlock);
            plainSourceBlock.LocalDataByteSize = localDataSize;
            return localDataSize;
        }

        private uint AccountLocalDataSize(IFBlock fBlock)
        {
            uint localDataTempAccount = 0;
            if (fBlock.BlockInterface.HasTemps)
            {
                foreach (IFDataMember item in fBlock.BlockInterface.Temps.Children)
                {
                    localDataTempAccount += AccountDataMemberCodedSize(item);
                }
            }

            // Example: path number 3 with temps of one DInt and one LReal gives 312 + 3 × 8 + 4 +
            // 8 = 348.
            return BaseLocalDataSizeAccount + (m_PathNumber * PathNumberFactor) + localDataTempAccount;
        }

        /// <summary>
        /// A struct counts as the sum of its members, recursively. DInt, Real and DWord count 4
        /// bytes; LReal, LInt, LWord and SafetyTime count 8; every other type counts 0.
        /// </summary>
        private uint AccountDataMemberCodedSize(IFDataMember dataMember)
        {
            uint dataMemberCodedSize = 0;
            if (dataMember.AreYouA(DataMemberContext.Struct))
            {
                foreach (IFDataMember child in dataMember.Children)
                {
                    dataMemberCodedSize += AccountDataMemberCodedSize(child);
                }
            }
            else if (dataMember.TypeData.OperandType == TypeClass.DInt ||
                     dataMember.TypeData.OperandType == TypeClass.Real ||
                     dataMember.TypeData.OperandType == TypeClass.DWord)
            {
                dataMemberCodedSize = 4;
            }
            else if (dataMember.TypeData.OperandType == TypeClass.LReal ||
                     dataMember.TypeData.OperandType == TypeClass.LInt ||
                     dataMember.TypeData.OperandType == TypeClass.LWord ||
                     dataMember.TypeData.OperandType == TypeClass.SafetyTime)
            {
                dataMemberCodedSize = 8;
            }

            return dataMemberCodedSize;
        }
    }
}
