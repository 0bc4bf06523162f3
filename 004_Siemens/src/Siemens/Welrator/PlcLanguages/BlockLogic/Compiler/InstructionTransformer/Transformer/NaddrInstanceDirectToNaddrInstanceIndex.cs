/*
 * Rewrites an instruction whose fourth operand is a direct area or direct DB access into a NADDRXI
 * instruction that refers to that memory through a signature index. Unlike the other direct
 * rewrites, it uses no CRC and requires the offset to be zero. Operands 0, 1 and 2 are copied
 * first, followed by the encoded area byte and then the signature index. If the operand kind, the
 * area or the lookup rules the rewrite out, it returns false without writing; a non-zero offset
 * throws instead.
 */
using System;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Extensions;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Transformer
{
	internal class NaddrInstanceDirectToNaddrInstanceIndex : IInstructionTransformer
	{
		readonly IMC7plusExchange2 m_Output;
		
		readonly ISignatureIndexProvider m_SignatureIndexProvider;
		
		/// <summary>
		/// Needs no CRC provider, because this form writes no CRC.
		/// </summary>
		public NaddrInstanceDirectToNaddrInstanceIndex(IMC7plusExchange2 output, ISignatureIndexProvider signatureIndexProvider)
		{
			if (output == null)
			{
				throw new ArgumentNullException("output");
			}
			if (signatureIndexProvider == null)
			{
				throw new ArgumentNullException("signatureIndexProvider");
			}
			
			m_Output = output;
			m_SignatureIndexProvider = signatureIndexProvider;
		}
		
		public bool Transform(Instruction instruction)
		{
			// Invariant: Only applicable for own FBs and external (global-data) DBs, (blockextern) offset is zero.
			
			// Replace <direct> by own area instance or external DB instance indirect immediate,
			// data area by own area or external DB indirect immediate
			
			object accessStructInfo = instruction.Get<object>(3);
			
			// Stays -1 for any other operand kind, which the check below turns into a false
			// return.
			int signatureIndex = -1;
			int area = 0;
			uint offset = 0;
			
			if (accessStructInfo is Accesses.DirectArea)
			{
				Accesses.DirectArea directArea = (Accesses.DirectArea)accessStructInfo;
				
				// IsOwnArea decides this; a rejected area returns false before the offset is
				// examined.
				if (!IsOwnArea(directArea.Area))
				{
					return false;
				}

				signatureIndex = m_SignatureIndexProvider.GetOwnSignatureIndex();
				area = (int)directArea.Area.EncodeRegular();
				offset = directArea.Offset;
			}
			else if (accessStructInfo is Accesses.DirectDb)
			{
				Accesses.DirectDb directDb = (Accesses.DirectDb)accessStructInfo;
				
				// DbNr is truncated to ushort for the lookup, so only its low 16 bits count.
				signatureIndex = m_SignatureIndexProvider.GetSignatureIndex(TypeClass.TEE_ANY, (ushort)directDb.DbNr, -1);
				area = (int)directDb.Area.EncodeRegular();
				offset = directDb.Offset;
			}
			
			if(signatureIndex < 0)
			{
				return false;
			}
			
			// This check runs only after a valid index is found. An offset of 4 therefore throws
			// ExpectedErrorException with BL_INT_ERROR rather than returning false, and nothing
			// has been written yet.
			if (offset != 0)
			{
				throw new ExpectedErrorException("BL_INT_ERROR", "Unexpected offset");
			}
			
			object naddrInfo = instruction.Get<object>(0);
			object destInfo = instruction.Get<object>(1);
			object grantInfo = instruction.Get<object>(2);

			// The condition and every flag are taken from the source instruction; only the
			// operator and operands are new.
			m_Output.BeginInstruction(
				instruction.Uid,
				PlusOperator.NADDRXI,
				instruction.Condition.ToPlusCondition(),
				instruction.CondFlag,
				instruction.EnoFlag,
				instruction.StwFlag,
				instruction.WriteFlag,
				instruction.NoIntFlag,
				instruction.NegatedFlag);

			// Source operands 0 to 2 are copied in order; operand 3 is replaced by the area and
			// index written after them.
			this.OutputAccess(naddrInfo);
			this.OutputAccess(destInfo);
			this.OutputAccess(grantInfo);
			
			// Own area or DB area 
			m_Output.AddImmediate(0, PlusType.UBYTE, (byte)area);
			// Own or external DB instance area 
			m_Output.AddImmediate(0, PlusType.UCON, (uint)signatureIndex);
			
			return true;
		}
		
		/// <summary>
		/// Accepts only the eight listed areas; any other area makes Transform return false.
		/// </summary>
		private bool IsOwnArea(Area area)
		{
			switch (area)
			{
				case Area.Timer:
				case Area.Counter:
				case Area.AccuReg:
				case Area.AddrReg:
				case Area.Temporary:
				case Area.EnableBit:
				case Area.DbExternal:
				case Area.DbInternal:
					return true;
				default:
					return false;
			}
		}
		
		/// <summary>
		/// Each operand gets a new InstructionReader over the shared output.
		/// </summary>
		private void OutputAccess(object access)
		{
			InstructionReader naddrCompiler = new InstructionReader(m_Output);
			naddrCompiler.ReadAccess(access);
		}
	}
}
