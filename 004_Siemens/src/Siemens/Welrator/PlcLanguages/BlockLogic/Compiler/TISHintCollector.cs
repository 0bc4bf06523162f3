/*
 * Forwards MC7plus exchange calls to an output, except that TCS, TAR1 and TAR2 instructions and
 * their operands are sent to a blind output instead. At the first filtered instruction after
 * unfiltered ones, the optional onTcs callback runs once. At the first unfiltered instruction
 * after a filtered run, a one-shot action is armed. That action runs after the instruction has
 * begun on the real output and reports the provider's current SAC through TISHint. The stream
 * starts on the real output, so no hint is reported before any filtered instruction appears.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.IndependentFragments;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	internal class TISHintCollector : IMC7plusExchange2
	{
		private readonly IMC7plusExchange2 m_Output;
		/// <summary>
		/// Receives filtered instructions and all their operand calls in place of m_Output.
		/// </summary>
		private readonly IMC7plusExchange2 m_BlindOutput = BlindMC7plusExchange2.GetInstance();
		private readonly IMC7plusSACProvider m_SacProvider;
		private readonly IExchanger m_IndependentFragmentsExchanger;
		private readonly TISHintCollectorOnTcs m_OnTcsAction;
		private IMC7plusExchange2 m_CurrentOutput;
		/// <summary>
		/// Either DoNothing or CaptureNextSAC; it runs after every BeginInstruction and resets
		/// itself to DoNothing after one report.
		/// </summary>
		private Action m_TransitionAction;

		public TISHintCollector(IMC7plusExchange2 output, IMC7plusSACProvider sacProvider,
			IExchanger independentFragmentsExchanger, TISHintCollectorOnTcs onTcsAction = null)
		{
			if (output == null)
			{
				throw new ArgumentNullException($"{nameof(output)}");
			}

			if (sacProvider == null)
			{
				throw new ArgumentNullException($"{nameof(sacProvider)}");
			}

			if (independentFragmentsExchanger == null)
			{
				throw new ArgumentNullException($"{nameof(independentFragmentsExchanger)}");
			}

			m_Output = output;
			m_SacProvider = sacProvider;
			m_IndependentFragmentsExchanger = independentFragmentsExchanger;
			// Without a callback, entering a filtered run has no extra effect.
			m_OnTcsAction = onTcsAction ?? new TISHintCollectorOnTcs(DoNothing);
			m_CurrentOutput = m_Output;
			m_TransitionAction = DoNothing;
		}

		void SelectCurrentOutput(PlusOperator plusOperator)
		{
			if (IsToBeFiltered(plusOperator))
			{
				// The check against the current output makes the callback run once per run of
				// consecutive filtered instructions, not once per instruction.
				if (m_CurrentOutput != m_BlindOutput)
				{
					m_CurrentOutput = m_BlindOutput;
					m_OnTcsAction();
				}
			}
			else
			{
				if (m_CurrentOutput != m_Output)
				{
					m_CurrentOutput = m_Output;
					// Only arming happens here; the SAC is read later in BeginInstruction, after
					// the first unfiltered instruction has begun on m_Output.
					m_TransitionAction = CaptureNextSAC;
				}
			}
		}

		private void CaptureNextSAC()
		{
			m_IndependentFragmentsExchanger.TISHint(m_SacProvider.GetCurrentSAC(), true, true);
			m_TransitionAction = DoNothing;
		}

		private void DoNothing()
		{
		}

		bool IsToBeFiltered(PlusOperator plusOperator)
		{
			switch (plusOperator)
			{
				case PlusOperator.TCS:
				case PlusOperator.TAR1:
				case PlusOperator.TAR2:
					return true;

				default:
					return false;
			}
		}

		public void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag,
			bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
		{
			// The output must be selected before forwarding, so the filtered instruction itself
			// already goes to the blind output and the first unfiltered one goes to m_Output.
			SelectCurrentOutput(plusOperator);
			m_CurrentOutput.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag,
				negatedFlag);
			// Running the transition after forwarding is what lets GetCurrentSAC see the
			// instruction that ended the filtered run.
			m_TransitionAction();
		}

		public void AddType(PlusType type)
		{
			m_CurrentOutput.AddType(type);
		}

		public void AddDirectNative(int uid, Scope scope, Location location, uint nr)
		{
			m_CurrentOutput.AddDirectNative(uid, scope, location, nr);
		}

		public void AddDirectArea(int uid, Area area, uint offset)
		{
			m_CurrentOutput.AddDirectArea(uid, area, offset);
		}

		public void AddDirectDB(int uid, Area area, int dbNr, uint offset)
		{
			m_CurrentOutput.AddDirectDB(uid, area, dbNr, offset);
		}

		public void AddImmediate(int uid, PlusType type, ulong constant)
		{
			m_CurrentOutput.AddImmediate(uid, type, constant);
		}

		public void AddImmediateLong(int uid, PlusType type, byte[] bytes)
		{
			m_CurrentOutput.AddImmediateLong(uid, type, bytes);
		}

		public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
		{
			m_CurrentOutput.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, offset);
		}

		public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope,
			Location slotLocation, uint slotNr)
		{
			m_CurrentOutput.AddIndirect(uid, typeSafeFlag, grantedFlag, ptrScope, ptrNr, slotScope, slotLocation, slotNr);
		}
	}
}
