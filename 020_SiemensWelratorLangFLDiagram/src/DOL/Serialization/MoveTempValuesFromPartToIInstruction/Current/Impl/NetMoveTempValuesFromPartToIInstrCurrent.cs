/*
 * Net decorator whose update moves each instruction part's template values onto the instruction
 * object, clears them from the part, then runs the base update. Its parts must come from
 * FactoryMoveTempValuesFromPartToIInstrCurrent, because only
 * InstrPartMoveTempValuesFromPartToIInstrCurrent parts are handled. The whole loop runs inside one
 * read-write registration with the ident manager, and Move registers again for each part.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Algorithm;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Current.Impl
{
	internal class NetMoveTempValuesFromPartToIInstrCurrent : NetBaseCurrent
	{
		private IIdentManager m_IdentManager;
		private ICompileUnit m_CompileUnit;

		public NetMoveTempValuesFromPartToIInstrCurrent(Func<IExchangeNetCurrent> createExchangeToDecorateForFLD,
			FactoryCurrent factory, IIdentManager identManager, ICompileUnit compileUnit, IErrorFeedback errorFeedback)
			: base (createExchangeToDecorateForFLD, errorFeedback, factory)
		{
			// The ident manager and compile unit are required, and the move algorithm needs both.
			if (identManager == null)
			{
				throw new ArgumentNullException("identManager");
			}
			if (compileUnit == null)
			{
				throw new ArgumentNullException("compileUnit");
			}

			this.m_IdentManager = identManager;
			this.m_CompileUnit = compileUnit;
		}

		public IIdentManager IdentManager
		{
			get { return this.m_IdentManager; }
		}

		protected override bool UpdateData()
		{
			bool retVal = true;
			// The registration is held for the whole loop and released before the base update.
			using (this.IdentManager.Register(IdentManagerRegisterMode.ReadWrite))
			{
				NetMoveTempValuesFromPartToIInstrAlgo algorithm = new NetMoveTempValuesFromPartToIInstrAlgo
					(this.IdentManager, this.ErrorFeedback, this.m_CompileUnit);
				// Parts of any other type are skipped and keep their template values.
				foreach (PartBaseCurrent part in this.Parts)
				{
					if (part is InstrPartMoveTempValuesFromPartToIInstrCurrent)
					{
						InstrPartMoveTempValuesFromPartToIInstrCurrent instructionPartCastedWithTemplateValues =
							(InstrPartMoveTempValuesFromPartToIInstrCurrent)part;
						// &= records failures without stopping the loop, so every instruction part
						// is still processed.
						retVal &= algorithm.Move(instructionPartCastedWithTemplateValues.GetTemplateValues(), instructionPartCastedWithTemplateValues.InstructionRefId,
							instructionPartCastedWithTemplateValues.UId, "Siemens.Welrator.IECPL");
						// Runs whatever Move returned, so the part's template values are cleared
						// in both cases.
						instructionPartCastedWithTemplateValues.PurgeTemplateValues();
					}
				}
			}
			// The base update runs even if a move failed, and its result is combined into the
			// return value.
			retVal &= base.UpdateData();
			return retVal;
		}
	}
}
