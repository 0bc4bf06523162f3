/*
 * Rewrites an instruction whose second operand is a direct area or direct DB access into a NADDRS
 * instruction that addresses memory through a signature index and its CRC. The index comes from
 * the signature index provider, either the block's own index or the one for the DB number, and the
 * CRC provider derives a CRC from it. The new instruction is written with the index and CRC first,
 * then the first source operand, then the encoded area byte and the offset. Transform returns
 * false without writing anything if the operand kind, the area or the index lookup rules the
 * rewrite out.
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
	internal class NaddrDirectToNaddrIndex : IInstructionTransformer
	{
		readonly IMC7plusExchange2 m_Output;
		
		readonly ISignatureIndexProvider m_SignatureIndexProvider;
		readonly ICRCProvider m_CrcProvider;
		
		/// <summary>
		/// A null collaborator throws at construction, so Transform can use the fields without
		/// checks.
		/// </summary>
		public NaddrDirectToNaddrIndex(IMC7plusExchange2 output, ISignatureIndexProvider signatureIndexProvider, ICRCProvider crcProvider)
		{
			if(output == null)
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
			// Invariant: Only applicable for own areas and databases (blockextern). 
									
			// Replace <direct> by own or external DB signature indirect immediate
			
			object accessStructInfo = instruction.Get<object>(1);
			
			// Stays at -1 when the operand is neither DirectArea nor DirectDb, so such
			// instructions fall through to the false return below.
			int signatureIndex = -1;
			int area = 0;
			uint offset = 0;
			
			if (accessStructInfo is Accesses.DirectArea)
			{
				Accesses.DirectArea directArea = (Accesses.DirectArea)accessStructInfo;
				
				// A DirectArea outside the list in IsOwnArea stops the rewrite here, before any
				// lookup.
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

				// DbNr is cast to ushort, keeping only its low 16 bits; for example, 65537 is
				// looked up as 1.
				signatureIndex = m_SignatureIndexProvider.GetSignatureIndex(TypeClass.TEE_ANY, (ushort)directDb.DbNr, -1);
				area = (int)directDb.Area.EncodeRegular();
				offset = directDb.Offset;
			}
			
			// A negative index means the lookup failed, and nothing has been written yet, so
			// another path can still handle the instruction.
			if (signatureIndex < 0)
			{
				return false;
			}
			
			uint crc = m_CrcProvider.GetCRC((uint)signatureIndex);
			
			object naddrInfo = instruction.Get<object>(0);
			
			// Unlike the grant variant, this form takes no second source operand; the signature
			// index and CRC come first.
			m_Output.BeginInstruction(
				instruction.Uid,
				PlusOperator.NADDRS,
				instruction.Condition.ToPlusCondition(),
				instruction.CondFlag,
				instruction.EnoFlag,
				instruction.StwFlag,
				instruction.WriteFlag,
				instruction.NoIntFlag,
				instruction.NegatedFlag);
			
			// Own or external DB area 
			m_Output.AddImmediate(0, PlusType.UCON, (uint)signatureIndex);
			m_Output.AddImmediate(0, PlusType.UINT, crc);
			
			this.OutputAccess(naddrInfo);
						
			// Database area
			m_Output.AddImmediate(0, PlusType.UBYTE, (byte)area);
			// The offset is written as a full UINT, while the area before it is truncated to one
			// byte.
			m_Output.AddImmediate(0, PlusType.UINT, offset); // Offset restricted to own or external DB
			return true; // done
		}

		/// <summary>
		/// Returns true only for the eight listed areas; anything else is rejected.
		/// </summary>
		private bool IsOwnArea(Area area)
		{
			switch(area) {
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
		/// A new InstructionReader is made for each operand and writes into the same output, so
		/// operand order follows call order.
		/// </summary>
		private void OutputAccess(object access)
		{
			InstructionReader naddrCompiler = new InstructionReader(m_Output);
			naddrCompiler.ReadAccess(access);
		}
	}
}
