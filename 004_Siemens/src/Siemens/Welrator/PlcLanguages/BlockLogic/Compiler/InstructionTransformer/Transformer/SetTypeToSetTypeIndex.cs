/*
 * Rewrites an instruction whose second operand is an immediate type id into a SETTSI instruction
 * that carries a type table index from the RID resolver. It first checks that the operand really
 * is an Immediate and returns false otherwise, then resolves the id. An invalid id throws, and a
 * valid id with no index returns false. On success it writes the original destination operand,
 * then the id's high word and the resolved index.
 */
using System;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.PlcLanguages.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Transformer
{
	internal class SetTypeToSetTypeIndex : IInstructionTransformer
	{
		readonly IMC7plusExchange2 m_Output;
		
		readonly IRIDResolver m_RidResolver;
		
		/// <summary>
		/// Both collaborators are required; a null argument throws.
		/// </summary>
		public SetTypeToSetTypeIndex(IMC7plusExchange2 output, IRIDResolver ridResolver)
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
			
			// Replace the type id immediate by the an absolute type table index immediate
			
			object destInfoOriginal = instruction.Get<object>(0);
						
			// Unlike the compare rewrites, the operand kind is checked here, so a non-immediate
			// type operand simply returns false.
			if (!(instruction.Get<object>(1) is Accesses.Immediate))
			{
				return false;
			}
			
			Accesses.Immediate immediateInfo = instruction.Get<Accesses.Immediate>(1);
			
			// The constant is narrowed to uint for the resolver, which drops any bits above 31.
			var ridResolveResult = m_RidResolver.Resolve((uint)(immediateInfo.Constant));
			
			if (!ridResolveResult.IsValid)
			{
				// An invalid id is a hard error, not a fallback case.
				throw new ExpectedErrorException("BL_CHECK_103B");
			}
			
			if (!ridResolveResult.HasIndex)
			{
				return false;
			}
			
			m_Output.BeginInstruction(
				instruction.Uid,
				PlusOperator.SETTSI,
				instruction.Condition.ToPlusCondition(),
				instruction.CondFlag,
				instruction.EnoFlag,
				instruction.StwFlag,
				instruction.WriteFlag,
				instruction.NoIntFlag,
				instruction.NegatedFlag);
			
			OutputAccess(destInfoOriginal);
			
			// For a constant of 0x0005FFFF, HiWord writes 0x0005 and the low word is not emitted;
			// the resolved index takes its place.
			m_Output.AddImmediate(0, PlusType.UWOR, HiWord(immediateInfo.Constant));
			m_Output.AddImmediate(0, PlusType.UCON, (ulong)ridResolveResult.Index);

			return true;
		}
		
		/// <summary>
		/// Returns bits 16 to 31 of the value; higher bits are masked off.
		/// </summary>
		static ulong HiWord(ulong value)
		{
			return (value >> 16) & 0xFFFF;
		}
		
		private void OutputAccess(object access)
		{
			InstructionReader naddrCompiler = new InstructionReader(m_Output);
			naddrCompiler.ReadAccess(access);
		}
	}
}
