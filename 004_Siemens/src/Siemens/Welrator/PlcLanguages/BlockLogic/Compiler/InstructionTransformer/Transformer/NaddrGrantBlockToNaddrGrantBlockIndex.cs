/*
 * Rewrites an instruction whose second operand is an immediate DB number into a NADDRX instruction
 * that names the DB through a signature index and CRC. Transform first checks the operand kind and
 * looks up the index, then asks the CRC provider for a CRC. It writes the index and CRC, followed
 * by source operands 0, 2, 3 and 4 in that order. If either check fails it returns false and
 * writes nothing.
 */
using System;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Transformer
{
	internal class NaddrGrantBlockToNaddrGrantBlockIndex : IInstructionTransformer
	{
		readonly IMC7plusExchange2 m_Output;
		
		readonly ISignatureIndexProvider m_SignatureIndexProvider;
		readonly ICRCProvider m_CrcProvider;
		
		/// <summary>
		/// Rejects any null collaborator up front.
		/// </summary>
		public NaddrGrantBlockToNaddrGrantBlockIndex(IMC7plusExchange2 output, ISignatureIndexProvider signatureIndexProvider, ICRCProvider crcProvider)
		{
			if (output == null)
			{
				throw new ArgumentNullException("output");
			}
			if (signatureIndexProvider == null)
			{
				throw new ArgumentNullException("signatureIndexProvider");
			}
			if (crcProvider == null)
			{
				throw new ArgumentNullException("crcProvider");
			}
			
			m_Output = output;
			m_SignatureIndexProvider = signatureIndexProvider;
			m_CrcProvider = crcProvider;
		}
		
		public bool Transform(Instruction instruction)
		{
			// Invariant: Only applicable for external DBs.
			
			// Replace <immediate> by external DB indirect immediate. Return false,
			// if we cannot replace because signature not in local signature table.
			
			if (!(instruction.Get<object>(1) is Accesses.Immediate))
			{
				// Any other operand kind, for example a direct access, is left to other
				// transformers.
				return false;
			}
			
			Accesses.Immediate immediateInfo = instruction.Get<Accesses.Immediate>(1);
			
			// The constant is cast to ushort, so only its low 16 bits select the DB; for example,
			// 0x10005 is looked up as 5.
			int signatureIndex = m_SignatureIndexProvider.GetSignatureIndex(TypeClass.TEE_ANY, (ushort)(immediateInfo.Constant), -1);
			
			// A negative index means no signature is found, and the method returns false before
			// anything is written.
			if (signatureIndex < 0)
			{
				return false;
			}
			
			uint crc = m_CrcProvider.GetCRC((uint)signatureIndex);
			
			object naddrInfo = instruction.Get<object>(0);
			object areaInfo = instruction.Get<object>(2);
			object offsetInfo = instruction.Get<object>(3);
			object copyLenInfo = instruction.Get<object>(4);
			
			// Operand 1, the immediate, is not copied; the index and CRC take its place at the
			// front.
			m_Output.BeginInstruction(
				instruction.Uid,
				PlusOperator.NADDRX,
				instruction.Condition.ToPlusCondition(),
				instruction.CondFlag,
				instruction.EnoFlag,
				instruction.StwFlag,
				instruction.WriteFlag,
				instruction.NoIntFlag,
				instruction.NegatedFlag);
			
			// External DB area 
			m_Output.AddImmediate(0, PlusType.UCON, (uint)signatureIndex);
			m_Output.AddImmediate(0, PlusType.UINT, crc);
			
			// The remaining source operands are copied unchanged, in their original order.
			this.OutputAccess(naddrInfo);
			this.OutputAccess(areaInfo);
			this.OutputAccess(offsetInfo);
			this.OutputAccess(copyLenInfo);
			
			return true;
		}
		
		/// <summary>
		/// Writes one operand through a new InstructionReader that shares this output.
		/// </summary>
		private void OutputAccess(object access)
		{
			InstructionReader naddrCompiler = new InstructionReader(m_Output);
			naddrCompiler.ReadAccess(access);
		}
	}
}
