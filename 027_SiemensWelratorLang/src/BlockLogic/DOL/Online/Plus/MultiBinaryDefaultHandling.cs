using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// The binaries of an offline block: by default only the PLC binary is active and there are no
    /// passive ones; the artifacts are read from the block's loadable binary.
    /// </summary>
    internal class MultiBinaryDefaultHandling : IMultiBinaryTransformHandling
    {
        private readonly IBlock m_Block;

        public MultiBinaryDefaultHandling(IBlock block)
        {
            m_Block = block ?? throw new ArgumentNullException(nameof(block));
        }

        public virtual PlusBinaryType GetActiveBinaryType()
        {
            return PlusBinaryType.Plc;
        }

        public virtual PlusBinaryType[] GetPassiveBinaryTypes()
        {
            return new PlusBinaryType[0];
        }

        public bool HasBinary(PlusBinaryType plusBinaryType)
        {
            return plusBinaryType == GetActiveBinaryType() || Array.IndexOf(GetPassiveBinaryTypes(), plusBinaryType) >= 0;
        }

        /// <summary>
        /// Null for a binary the block does not have, for a block without a loadable code binary
        /// and for an undefined artifact.
        /// </summary>
        public byte[] GetBinaryArtifact(PlusBinaryType plusBinaryType, PlusBinaryArtifacts plusBinaryArtifactType)
        {
            if (!HasBinary(plusBinaryType) || !(m_Block.LoadableBinary is IPlusLoadableCodeBlockBinary binary))
            {
                return null;
            }

            switch (plusBinaryArtifactType)
            {
                case PlusBinaryArtifacts.FamilyKey:
                    return binary.GetFamilyKey(plusBinaryType);
                case PlusBinaryArtifacts.Mc7plusData:
                    return binary.GetMC7Plus(plusBinaryType);
                case PlusBinaryArtifacts.OptimizationInfoData:
                    return binary.GetOptimizeInfo(plusBinaryType);
                case PlusBinaryArtifacts.ClosedImmediateData:
                    return binary.GetClosedImmediateLongTable(plusBinaryType);
                default:
                    return null;
            }
        }
    }
}
