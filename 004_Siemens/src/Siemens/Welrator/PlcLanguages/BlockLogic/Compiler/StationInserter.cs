/*
 * Sits in front of an MC7plus exchange and forwards all calls, inserting STL station instructions
 * into the stream. Every instruction except LABEL, BE, TCS, TAR1 and TAR2 decrements a counter.
 * When the counter reaches zero, or on JMP_BACK, an STL goes to the original output before the
 * instruction and the counter restarts at the station distance. Jump operators are routed to
 * InstructionBuilders that collect the whole instruction. Once a jump is complete, an STL is
 * emitted first if any of its label operands names a LABEL already seen, and then the jump is
 * replayed to the original output. Label numbers are recorded from the immediate operand of LABEL
 * instructions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	internal class StationInserter : IMC7plusExchange2
	{
		private readonly IDictionary<PlusOperator, IMC7plusExchange2> m_InstructionBuilders;
		private readonly int m_StationDistance;
		/// <summary>
		/// Holds the number of each LABEL seen so far; a jump to one of these targets goes backward
		/// in the stream.
		/// </summary>
		private readonly ISet<uint> m_SeenLabels = new HashSet<uint>();
		private readonly IMC7plusExchange2 m_OriginalOutput;
		/// <summary>
		/// Either m_OriginalOutput or the builder collecting the current jump; all operand calls go
		/// to whichever is set.
		/// </summary>
		private IMC7plusExchange2 m_Output;
		private int m_InstructionsUntilNextStation;
		/// <summary>
		/// Chosen per instruction in BeginInstruction and called from AddImmediate; only LABEL
		/// instructions get the action that records a label.
		/// </summary>
		private OperandAction m_OperandAction;

		public StationInserter(IMC7plusExchange2 output, int stationDistance)
		{
			if (output == null)
			{
				throw new ArgumentNullException($"{nameof(output)}");
			}

			if (stationDistance <= 0)
			{
				throw new ArgumentOutOfRangeException($"{nameof(stationDistance)}");
			}

			m_OriginalOutput = output;
			m_Output = output;
			m_StationDistance = stationDistance;
			// Each jump operator is paired with a builder and the operand index where its label
			// operands start; the callback runs once the builder considers the instruction
			// complete.
			m_InstructionBuilders = new Dictionary<PlusOperator, IMC7plusExchange2>
			                        {
				                        {
					                        PlusOperator.JMP_U, new InstructionBuilder(1,
						                        i => OnJmpInstructionBuilt(i, GetLabelsStartingWith(i, 0)))
				                        },
				                        {
					                        PlusOperator.JMP_SEL, new InstructionBuilder(1,
						                        i => OnJmpInstructionBuilt(i, GetLabelsStartingWith(i, 0)))
				                        },
				                        {
					                        PlusOperator.JMP_S, new InstructionBuilder(2,
						                        i => OnJmpInstructionBuilt(i, GetLabelsStartingWith(i, 1)))
				                        },
				                        {
					                        PlusOperator.JMP_SR, new InstructionBuilder(2,
						                        i => OnJmpInstructionBuilt(i, GetLabelsStartingWith(i, 1)))
				                        },
				                        {
					                        PlusOperator.JMP_C, new InstructionBuilder(2,
						                        i => OnJmpInstructionBuilt(i, GetLabelsStartingWith(i, 1)))
				                        },
				                        {
					                        PlusOperator.JMP_CR, new InstructionBuilder(
						                        4, i => OnJmpInstructionBuilt(i, GetLabelsStartingWith(i, 3)))
				                        },
				                        {
					                        PlusOperator.JMP_LOOP, new InstructionBuilder(
						                        5, i => OnJmpInstructionBuilt(i, GetLabelsStartingWith(i, 4)))
				                        },
				                        {
					                        PlusOperator.JMP_NOT_UC, new InstructionBuilder(
						                        3, i => OnJmpInstructionBuilt(i, GetLabelsStartingWith(i, 2)))
				                        },
				                        {
					                        PlusOperator.JMP_NOT_CC, new InstructionBuilder(
						                        4, i => OnJmpInstructionBuilt(i, GetLabelsStartingWith(i, 3)))
				                        },
				                        {
					                        PlusOperator.JMP_NOT_LOOP,
					                        new InstructionBuilder(InstructionBuilder.CreateIsInstructionCompleteForMultipleParameter(2),
						                        i => OnJmpInstructionBuilt(i, GetLabelsStartingWith(i, 3)))
				                        }
			                        };
			ResetDistance();
		}

		IEnumerable<uint> GetLabelsStartingWith(Instruction instruction, int startPos)
		{
			// Yields the constant of every operand from startPos to the last one, read as an
			// Immediate and cast to uint.
			for (int i = startPos, c = instruction.AccessCount(); i < c; i++)
			{
				yield return (uint) instruction.Get<Immediate>(i).Constant;
			}
		}

		void OnJmpInstructionBuilt(Instruction instruction, IEnumerable<uint> labels)
		{
			foreach (var labelNr in labels)
			{
				// The loop stops at the first backward label, so a jump with several backward
				// targets still gets a single STL.
				if (IsBackwardJmp(labelNr))
				{
					EmitStationInstruction(instruction.Uid);
					break;
				}
			}

			// Replays the collected jump to the original output after any STL, then restores
			// m_Output so that following calls bypass the builder.
			new InstructionReader(m_OriginalOutput).ReadInstruction(instruction);
			m_Output = m_OriginalOutput;
		}

		private bool IsBackwardJmp(uint labelNr)
		{
			return m_SeenLabels.Contains(labelNr);
		}

		void ResetDistance()
		{
			m_InstructionsUntilNextStation = m_StationDistance;
		}

		public void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag,
			bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
		{
			// The counter is decremented before the check. With distance 3, the first two counted
			// instructions bring it to 2 and 1, and the third brings it to 0, so an STL is emitted
			// before every third counted instruction.
			if (IsDistanceRelevant(plusOperator))
			{
				m_InstructionsUntilNextStation -= 1;
			}

			// When a station is emitted here, SetOutputFor is skipped and m_Output keeps its
			// previous target, so a jump at this point is not routed through its builder.
			if (IsStationNeccessary(plusOperator))
			{
				EmitStationInstruction(uid);
			}
			else
			{
				SetOutputFor(plusOperator);
			}

			m_Output.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag,
				negatedFlag);
			m_OperandAction = GetOperandAction(plusOperator);
		}

		private bool IsDistanceRelevant(PlusOperator plusOperator)
		{
			switch (plusOperator)
			{
				// These operators leave the counter unchanged, so they never trigger a
				// distance-based station.
				case PlusOperator.LABEL:
					return false;

				case PlusOperator.BE:
					return false;

				case PlusOperator.TCS:
				case PlusOperator.TAR1:
				case PlusOperator.TAR2:
					return false;

				default:
					return true;
			}
		}

		private bool IsStationNeccessary(PlusOperator plusOperator)
		{
			if (plusOperator == PlusOperator.JMP_BACK)
			{
				return true;
			}

			return m_InstructionsUntilNextStation <= 0;
		}

		private void SetOutputFor(PlusOperator plusOperator)
		{
			// The out argument writes m_Output directly, and a miss leaves it null, so it has to
			// be reset to the original output.
			if (!m_InstructionBuilders.TryGetValue(plusOperator, out m_Output))
			{
				m_Output = m_OriginalOutput;
			}
		}

		public void AddType(PlusType type)
		{
			m_Output.AddType(type);
		}

		public void AddImmediate(int uid, PlusType type, ulong constant)
		{
			m_Output.AddImmediate(uid, type, constant);
			// The operand action runs after forwarding, so a LABEL's number is recorded only after
			// the output has received its immediate.
			m_OperandAction(constant);
		}

		private delegate void OperandAction(ulong constant);

		public void AddDirectArea(int uid, Area area, uint offset)
		{
			m_Output.AddDirectArea(uid, area, offset);
		}

		public void AddDirectDB(int uid, Area area, int dbNr, uint offset)
		{
			m_Output.AddDirectDB(uid, area, dbNr, offset);
		}

		public void AddDirectNative(int uid, Scope scope, Location location, uint nr)
		{
			m_Output.AddDirectNative(uid, scope, location, nr);
		}

		public void AddImmediateLong(int uid, PlusType type, byte[] bytes)
		{
			m_Output.AddImmediateLong(uid, type, bytes);
		}

		public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope,
			Location slotLocation, uint slotNr)
		{
			m_Output.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
		}

		public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
		{
			m_Output.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
		}

		private OperandAction GetOperandAction(PlusOperator plusOperator)
		{
			if (plusOperator == PlusOperator.LABEL)
			{
				return CaptureLabelAction;
			}

			return DoNothingOperandAction;
		}

		private void CaptureLabelAction(ulong constant)
		{
			// Labels are stored as uint, so a larger constant throws instead of being truncated.
			if (IsLabelNrToBig(constant))
			{
				throw new ArgumentOutOfRangeException($"{nameof(constant)}", $"Label number exceeds the range of uint");
			}

			AddLabel((uint) constant);
		}

		private static bool IsLabelNrToBig(ulong constant)
		{
			return constant > UInt32.MaxValue;
		}

		private void AddLabel(uint labelNr)
		{
			m_SeenLabels.Add(labelNr);
		}

		void EmitStationInstruction(int uid)
		{
			// The STL takes the uid of the instruction that triggered it, uses condition CC_UC
			// with all flags false, gets no operands, and always bypasses any builder.
			m_OriginalOutput.BeginInstruction(uid, PlusOperator.STL, PlusCondition.CC_UC, false, false, false, false,
				false,
				false);
			ResetDistance();
		}

		void DoNothingOperandAction(ulong imm)
		{
		}
	}
}
