/*
 * Rewrites an instruction whose third operand is a direct area or direct DB access into a NADDRS_I
 * instruction that reaches the memory through a signature index and its CRC. Transform takes the
 * index from the signature index provider and the CRC from the CRC provider. It then writes to the
 * output in a fixed order: the first operand, the index and CRC, the second operand, and finally
 * the encoded area byte and the offset. It returns false and writes nothing when the access is of
 * another kind, the area is not in the accepted list, or no index is found.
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
	internal class NaddrDirectGrantToNaddrIndexGrant : IInstructionTransformer
	{
		readonly IMC7plusExchange2 m_Output;
				
		readonly ISignatureIndexProvider m_SignatureIndexProvider;
		readonly ICRCProvider m_CrcProvider;
		
		/// <summary>
		/// All three collaborators are required, and a null argument throws before any field is
		/// set.
		/// </summary>
		public NaddrDirectGrantToNaddrIndexGrant(IMC7plusExchange2 output, ISignatureIndexProvider signatureIndexProvider, ICRCProvider crcProvider)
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
			// Invariant: Only applicable for own areas and databases (blockextern). 
									
			// Replace <direct> by own or external DB signature indirect immediate
			
			object accessStructInfo = instruction.Get<object>(2);
			
			// The value -1 means no index. It stays -1 for any operand that is neither DirectArea
			// nor DirectDb, and the check below turns that into a false return.
			int signatureIndex = -1;
			int area = 0;
			uint offset = 0;
			
			if (accessStructInfo is Accesses.DirectArea)
			{
				Accesses.DirectArea directArea = (Accesses.DirectArea)accessStructInfo;
				
				if (!IsOwnArea(directArea.Area))
				{
					return false;
				}

				signatureIndex = m_SignatureIndexProvider.GetOwnSignatureIndex();
				area = directArea.Area.EncodeRegular();
				offset = directArea.Offset;
			}
			else if (accessStructInfo is Accesses.DirectDb)
			{
				Accesses.DirectDb directDb = (Accesses.DirectDb)accessStructInfo;
				
				// The DB number is narrowed to ushort before the lookup, so 70000 would be looked
				// up as 4464.
				signatureIndex = m_SignatureIndexProvider.GetSignatureIndex(TypeClass.TEE_ANY, (ushort)directDb.DbNr, -1);
				area = directDb.Area.EncodeRegular();
				offset = directDb.Offset;
			}

			// Every early return sits before BeginInstruction, so a refusal leaves the output
			// untouched.
			if (signatureIndex < 0)
			{
				return false;
			}
			
			// The index is known to be non-negative here, so the uint cast keeps its value.
			uint crc = m_CrcProvider.GetCRC((uint)signatureIndex);
			
			object naddrInfo = instruction.Get<object>(0);
			object grantInfo = instruction.Get<object>(1);
						
			// The condition and every flag carry over from the source instruction; only the
			// operator and the operand list change.
			m_Output.BeginInstruction(
				instruction.Uid,
				PlusOperator.NADDRS_I,
				instruction.Condition.ToPlusCondition(),
				instruction.CondFlag,
				instruction.EnoFlag,
				instruction.StwFlag,
				instruction.WriteFlag,
				instruction.NoIntFlag,
				instruction.NegatedFlag);
						
			// The first source operand is written first, ahead of the index and CRC.
			this.OutputAccess(naddrInfo);
			
			// Own or external DB area 
			m_Output.AddImmediate(0, PlusType.UCON, (uint)signatureIndex);
			m_Output.AddImmediate(0, PlusType.UINT, crc);
			
			this.OutputAccess(grantInfo);

			// Database area
			m_Output.AddImmediate(0, PlusType.UBYTE, (byte)area);
			// area is cast to byte, so only its low eight bits are written.
			m_Output.AddImmediate(0, PlusType.UINT, offset); // Offset restricted to own or external DB
			
			return true; // done
		}

		/// <summary>
		/// Lists the areas accepted for a DirectArea operand; any other area makes Transform return
		/// false.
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
		/// Each call creates a new InstructionReader over the shared output, so operands appear in
		/// the same order as the calls.
		/// </summary>
		private void OutputAccess(object access)
		{
			InstructionReader naddrCompiler = new InstructionReader(m_Output);
			naddrCompiler.ReadAccess(access);
		}
		
	}
}
