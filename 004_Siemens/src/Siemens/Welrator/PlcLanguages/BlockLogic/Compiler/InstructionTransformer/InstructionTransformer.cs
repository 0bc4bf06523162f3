/*
 * Declares four single-purpose lookups: a CRC per id, an instruction transform that returns a
 * bool, a RID resolver, and signature indexes for blocks.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer
{
    internal interface ICRCProvider
    {
        uint GetCRC(uint id);
    }

    internal interface IInstructionTransformer
    {
        bool Transform(Instruction instruction);
    }

    internal interface IRIDResolver
    {
        RIDResolvingResult Resolve(uint rid);
    }

    internal interface ISignatureIndexProvider
    {
        /// <summary>
        /// classNumber defaults to -1 when omitted.
        /// </summary>
        int GetSignatureIndex(TypeClass blockType, ushort blockNumber, int classNumber = -1);
        int GetOwnSignatureIndex();
    }
}
