/*
 * Rewrites an instruction whose first operand is an immediate type id into an OCMPSI instruction
 * that carries a type table index from the RID resolver. Transform resolves the id, writes the
 * high word of the id and the index, and then copies operands 1 and 2. An id the resolver marks as
 * invalid throws, while a valid id with no index returns false without writing anything.
 */
using System;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.PlcLanguages.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Transformer
{
	internal class OCmpStructToOCmpStructIndex : IInstructionTransformer
	{
		readonly IMC7plusExchange2 m_Output;
		
		readonly IRIDResolver m_RidResolver;
		
		/// <summary>
		/// A null output or resolver throws at construction.
		/// </summary>
		public OCmpStructToOCmpStructIndex(IMC7plusExchange2 output, IRIDResolver ridResolver)
		{
			if(output == null) {
				throw new ArgumentNullException("output");
			}
			if(ridResolver == null) {
				throw new ArgumentNullException("ridResolver");
			}
						
			m_Output = output;
			m_RidResolver = ridResolver;
		}
		
		public bool Transform(Instruction instruction)
		{
			// Invariant: Neither integrated nor distributed type.
			
			// Replace the type id immediate by the an absolute type table index immediate (16 bit)
			
			Accesses.Immediate immediateInfo = instruction.Get<Accesses.Immediate>(0);

			// Operand 0 is read as an Immediate with no kind check first. Only the low 32 bits of
			// the constant go to the resolver.
			var ridResolveResult = m_RidResolver.Resolve((uint)(immediateInfo.Constant));
			
			if (!ridResolveResult.IsValid)
			{
				// An invalid id stops compilation with BL_CHECK_103B instead of letting another
				// transformer try.
				throw new ExpectedErrorException("BL_CHECK_103B");
			}
			
			if (!ridResolveResult.HasIndex)
			{
				return false;
			}
			
			object instanceInfo = instruction.Get<object>(1);
			object memoryCopyLen = instruction.Get<object>(2);
			
			m_Output.BeginInstruction(
				instruction.Uid,
				PlusOperator.OCMPSI,
				instruction.Condition.ToPlusCondition(),
				instruction.CondFlag,
				instruction.EnoFlag,
				instruction.StwFlag,
				instruction.WriteFlag,
				instruction.NoIntFlag,
				instruction.NegatedFlag);
			
			// Only bits 16 to 31 of the constant are written as the word; for example, 0x0012ABCD
			// gives 0x0012.
			m_Output.AddImmediate(0, PlusType.UWOR, HiWord(immediateInfo.Constant));
			m_Output.AddImmediate(0, PlusType.UCON, (ulong)ridResolveResult.Index);
			OutputAccess(instanceInfo);
			OutputAccess(memoryCopyLen);
			
			return true;
		}
		
		/// <summary>
		/// Shifts right by 16 and masks to 16 bits, so any bits above 31 are dropped.
		/// </summary>
		static ulong HiWord(ulong value)
		{
			return (value >> 16) & 0xFFFF;
		}
		
		/// <summary>
		/// Writes one operand through a new InstructionReader over the same output.
		/// </summary>
		private void OutputAccess(object access)
		{
			InstructionReader naddrCompiler = new InstructionReader(m_Output);
			naddrCompiler.ReadAccess(access);
		}
	}
}
