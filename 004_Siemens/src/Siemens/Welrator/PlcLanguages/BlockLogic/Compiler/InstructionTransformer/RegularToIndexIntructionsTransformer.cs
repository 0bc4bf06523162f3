/*
 * Sits in an MC7plus exchange stream and rewrites selected instructions into index-based variants,
 * while passing all others straight through. BeginInstruction looks the operator up in a table of
 * fourteen operators. On a hit, it switches the shared m_CurrentOutput to that operator's
 * InstructionBuilder, and every following Add call goes wherever m_CurrentOutput points. Once the
 * builder has its fixed number of accesses, it calls a transformer that was given the original
 * output. If the transformer returns false, the buffered instruction is replayed unchanged through
 * an InstructionReader. Either way, output then switches back to the original receiver.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using MyPlusType = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusType;
using MyScope = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Scope;
using MyLocation = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Transformer;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer
{
    internal class RegularToIndexIntructionsTransformer : IMC7plusExchange2
    {
        /// <summary>
        /// Final destination for both passed-through and replayed instructions, and the output
        /// handed to every transformer.
        /// </summary>
        private readonly IMC7plusExchange2 m_OriginalOutput;
        /// <summary>
        /// Replays instructions that a transformer returned false for, writing them to the original
        /// output.
        /// </summary>
        private readonly InstructionReader m_OriginalInstructionPrinter;
        /// <summary>
        /// Holds one builder per operator. Each builder is reused for every instruction with its
        /// operator, since its BeginInstruction creates a new Instruction each time.
        /// </summary>
        private readonly IDictionary<PlusOperator, IMC7plusExchange2> m_IndexCapable;
        /// <summary>
        /// Either the original output or the builder of the instruction being collected; only
        /// BeginInstruction and the completion callback change it.
        /// </summary>
        private IMC7plusExchange2 m_CurrentOutput;
        private readonly ICRCProvider m_CrcProvider;
        private readonly ISignatureIndexProvider m_SignatureIndexProvider;

        public RegularToIndexIntructionsTransformer(
            IMC7plusExchange2 output, IAddInfoManagerInternal infoManager, IRIDResolver ridResolver)
        {
            if (output == null)
            {
                throw new System.ArgumentNullException(nameof(output));
            }
            m_OriginalOutput = output;
            m_CurrentOutput = output;
            m_OriginalInstructionPrinter = new InstructionReader(m_OriginalOutput);
            // The provider gets a delegate that asks infoManager for the callee list signature,
            // casting the index to int.
            m_CrcProvider = new CRCProvider(index => infoManager.GetCalleeListSignature((int)index));
            m_SignatureIndexProvider = new SignatureIndexProvider(infoManager);
            // The number given to each builder is the exact access count that ends collection. For
            // example, Call completes on its third access and NaddrGrantBlock on its fifth. The
            // CRC and signature providers are shared by the transformers that take them.
            m_IndexCapable = new Dictionary<PlusOperator, IMC7plusExchange2>
            {
                [PlusOperator.Call] = new InstructionBuilder(3, OnInstructionBuilt(new CallToCallIndex(m_OriginalOutput, m_CrcProvider))),
                [PlusOperator.Callm] = new InstructionBuilder(4, OnInstructionBuilt(new CallMethodToCallMethodIndex(m_OriginalOutput, m_CrcProvider))),
                [PlusOperator.CheckType] = new InstructionBuilder(2, OnInstructionBuilt(new CheckTypeToCheckTypeIndex(m_OriginalOutput, ridResolver))),
                [PlusOperator.SetType] = new InstructionBuilder(2, OnInstructionBuilt(new SetTypeToSetTypeIndex(m_OriginalOutput, ridResolver))),
                [PlusOperator.MoveStruct] = new InstructionBuilder(3, OnInstructionBuilt(new MoveStructToMoveStructIndex(m_OriginalOutput, ridResolver))),
                [PlusOperator.NaddrDirectGrant] = new InstructionBuilder(3, OnInstructionBuilt(new NaddrDirectGrantToNaddrIndexGrant(m_OriginalOutput, m_SignatureIndexProvider, m_CrcProvider))),
                [PlusOperator.NaddrDirect] = new InstructionBuilder(2, OnInstructionBuilt(new NaddrDirectToNaddrIndex(m_OriginalOutput, m_SignatureIndexProvider, m_CrcProvider))),
                [PlusOperator.NaddrGrantBlock] = new InstructionBuilder(5, OnInstructionBuilt(new NaddrGrantBlockToNaddrGrantBlockIndex(m_OriginalOutput, m_SignatureIndexProvider, m_CrcProvider))),
                [PlusOperator.NaddrInstanceDirect] = new InstructionBuilder(4, OnInstructionBuilt(new NaddrInstanceDirectToNaddrInstanceIndex(m_OriginalOutput, m_SignatureIndexProvider))),
                [PlusOperator.LdCmpStruct] = new InstructionBuilder(3, OnInstructionBuilt(new LdCmpStructToLdCmpStructIndex(m_OriginalOutput, ridResolver))),
                [PlusOperator.ACmpStruct] = new InstructionBuilder(3, OnInstructionBuilt(new ACmpStructToACmpStructIndex(m_OriginalOutput, ridResolver))),
                [PlusOperator.OCmpStruct] = new InstructionBuilder(3, OnInstructionBuilt(new OCmpStructToOCmpStructIndex(m_OriginalOutput, ridResolver))),
                [PlusOperator.XCmpStruct] = new InstructionBuilder(3, OnInstructionBuilt(new XCmpStructToXCmpStructIndex(m_OriginalOutput, ridResolver))),
                [PlusOperator.MoveStructAt] = new InstructionBuilder(4, OnInstructionBuilt(new MoveStructAtToMoveStructAtIndex(m_OriginalOutput, ridResolver))),
            };
        }

        private System.Action<Instruction> OnInstructionBuilt(IInstructionTransformer transformer)
        {
            return instruction =>
            {
                // On false, the buffered instruction is written in its regular form through the
                // original output instead.
                if (!transformer.Transform(instruction))
                {
                    m_OriginalInstructionPrinter.ReadInstruction(instruction);
                }
                // Without this reset, the accesses of the next non-table instruction would keep
                // going into the builder that just finished.
                ResetOutputToOriginal();
            };
        }

        private void ResetOutputToOriginal()
        {
            m_CurrentOutput = m_OriginalOutput;
        }

        public void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
        {
            // Operators missing from the table leave m_CurrentOutput unchanged, which after a
            // finished builder is the original output.
            if (m_IndexCapable.TryGetValue(plusOperator, out IMC7plusExchange2 indexBuilder))
            {
                m_CurrentOutput = indexBuilder;
            }
            // For a table operator, this starts a new Instruction inside the builder, and nothing
            // reaches the original output yet.
            m_CurrentOutput.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
        }

        public void AddType(MyPlusType type)
        {
            // Like every Add method, this forwards to the receiver chosen by BeginInstruction. The
            // builder may complete the instruction during this call and reset the target for the
            // next one.
            m_CurrentOutput.AddType(type);
        }

        public void AddDirectNative(int uid, MyScope scope, MyLocation location, uint nr)
        {
            m_CurrentOutput.AddDirectNative(uid, scope, location, nr);
        }

        public void AddDirectArea(int uid, Lang.CodeGenPlus.DOLExternal.MC7plus.Area area, uint offset)
        {
            m_CurrentOutput.AddDirectArea(uid, area, offset);
        }

        public void AddDirectDB(int uid, Lang.CodeGenPlus.DOLExternal.MC7plus.Area area, int dbNr, uint offset)
        {
            m_CurrentOutput.AddDirectDB(uid, area, dbNr, offset);
        }

        public void AddImmediate(int uid, MyPlusType type, ulong constant)
        {
            m_CurrentOutput.AddImmediate(uid, type, constant);
        }

        public void AddImmediateLong(int uid, MyPlusType type, byte[] bytes)
        {
            m_CurrentOutput.AddImmediateLong(uid, type, bytes);
        }

        public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, MyScope ptrScope, uint ptrNr, uint offset)
        {
            m_CurrentOutput.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
        }

        public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, MyScope ptrScope, uint ptrNr, MyScope slotScope, MyLocation slotLocation, uint slotNr)
        {
            m_CurrentOutput.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
        }
    }
}
