/*
 * Sits between a producer and another IMC7plusExchange2 output, forwarding every call. Along the
 * way it narrows immediate constants that are wider than the operand slot expects.
 * BeginInstruction builds a fresh CollectedPlusStatementInfo for the operator, and every later
 * type or operand call advances it. That keeps track of which parameter the current call fills.
 * This state is replaced on every BeginInstruction, so BeginInstruction must come before any Add
 * call for an instruction.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Crops immediate operands to expected width.
    /// </summary>
    internal class ImmediateCropper : IMC7plusExchange2
    {
        private readonly IMC7plusExchange2 m_Output;
        /// <summary>
        /// Set only by BeginInstruction; the Add methods all rely on it being present.
        /// </summary>
        private CollectedPlusStatementInfo m_CurrentStatementInfo;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="output">The destination of all calls.</param>
        public ImmediateCropper(IMC7plusExchange2 output)
        {
            if(output == null)
            {
                throw new ArgumentNullException("output");
            }
            m_Output = output;
        }

        #region IMC7plusExchange2

        /// <summary>
        /// Starts a new instruction and forwards it to the output.
        /// </summary>
        /// <param name="uid">The uid of the instruction.</param>
        /// <param name="plusOperator">The operator of the instruction.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="condFlag">The cond flag.</param>
        /// <param name="enoFlag">The eno flag.</param>
        /// <param name="stwFlag">The stw flag.</param>
        /// <param name="writeFlag">The write flag.</param>
        /// <param name="noIntFlag">The no int flag.</param>
        /// <param name="negatedFlag">The negated flag.</param>
        public void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag,
                                     bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
        {
            // Resetting before forwarding ensures the operand count starts from the new operator's
            // parameter list.
            ResetState(plusOperator);

            m_Output.BeginInstruction(uid, plusOperator, condition, condFlag,
                                     enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
        }

        private void ResetState(PlusOperator plusOperator)
        {
            m_CurrentStatementInfo = new CollectedPlusStatementInfo(plusOperator);
        }

        public void AddType(PlusType type)
        {
            // The type is converted to a TypeClass for the statement info, then forwarded to the
            // output unchanged.
            m_CurrentStatementInfo.AddType(type.FromPlusType());
            m_Output.AddType(type);
        }

        public void AddDirectNative(int uid, Scope scope, Location location, uint nr)
        {
            m_CurrentStatementInfo.AddOperand();
            m_Output.AddDirectNative(uid, scope, location, nr);
        }

        public void AddDirectArea(int uid, Area area, uint offset)
        {
            m_CurrentStatementInfo.AddOperand();
            m_Output.AddDirectArea(uid, area, offset);
        }
        public void AddDirectDB(int uid, Area area, int dbNr, uint offset)
        {
            m_CurrentStatementInfo.AddOperand();
            m_Output.AddDirectDB(uid, area, dbNr, offset);
        }

        public void AddImmediate(int uid, PlusType type, ulong constant)
        {
            // Counting the operand first makes the current slot the one this immediate fills. If
            // that slot is not an Operand parameter, GetExpectedType throws.
            m_CurrentStatementInfo.AddOperand();
            PlusType expectedType = GetExpectedType().ToPlusType();
            uint expectedTypeWidth = expectedType.TypeToBitsize();
            uint valueWidth = type.TypeToBitsize();

            // An expected width of 0 leaves the value and type untouched, and so does a value no
            // wider than expected. For example, a 32-bit value into a 16-bit slot is cropped and
            // retyped to the 16-bit type.
            if(expectedTypeWidth > 0 && expectedTypeWidth < valueWidth)
            {
                constant = Crop(constant, (int)expectedTypeWidth);
                type = expectedType;
            }
            m_Output.AddImmediate(uid, type, constant);
        }

        private ulong Crop(ulong constant, int expectedTypeWidth)
        {
            // For widths 1 to 63 this keeps only the low bits. For example, width 16 gives the
            // mask 0xFFFF, so 0x12345678 becomes 0x5678.
            ulong cropMask = ~(ulong.MaxValue << expectedTypeWidth);
            return constant & cropMask;
        }

        public void AddImmediateLong(int uid, PlusType type, byte[] bytes)
        {
            // Long immediates still count as an operand so later positions stay aligned, but they
            // are never cropped.
            m_CurrentStatementInfo.AddOperand();
            m_Output.AddImmediateLong(uid, type, bytes);
        }

        public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
        {
            // Indirect operands only advance the position and are passed on as they are.
            m_CurrentStatementInfo.AddOperand();
            m_Output.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
        }

        public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr)
        {
            m_CurrentStatementInfo.AddOperand();
            m_Output.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
        }

        #endregion

        /// <summary>
        /// Resolves through the statement info, using the current slot and any types collected so
        /// far.
        /// </summary>
        private TypeClass GetExpectedType()
        {
            return m_CurrentStatementInfo.GetExpectedTypeOfCurrentOperand();
        }
    }
}
