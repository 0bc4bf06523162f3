/*
 * Copies the template values of one instruction part onto the instruction object stored in the
 * ident manager. Move first checks that an instruction ref id and a part uid exist whenever there
 * are values to move. It then copies the list, turning template types whose value is "???" into
 * the NOTCHOSEN type class name. Under a read-write registration it looks up the instruction and
 * sets the values for the compile unit's ref id. Failures go to the error feedback and come back
 * as false instead of being thrown.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Algorithm
{
	internal class NetMoveTempValuesFromPartToIInstrAlgo
	{
		private IIdentManager m_IdentManager;
		private IErrorFeedback m_ErrorFeedback;
		private ICompileUnit m_CompileUnit;

		/// <summary>
		/// All three dependencies are required, and each null throws ArgumentNullException.
		/// </summary>
		public NetMoveTempValuesFromPartToIInstrAlgo(IIdentManager identManager, IErrorFeedback errorFeedback, ICompileUnit compileUnit)
		{
			if (identManager == null)
			{
				throw new ArgumentNullException("identManager");
			}
			if (errorFeedback == null)
			{
				throw new ArgumentNullException("errorFeedback");
			}
			if (compileUnit == null)
			{
				throw new ArgumentNullException("compileUnit");
			}

			this.m_IdentManager = identManager;
			this.m_ErrorFeedback = errorFeedback;
			this.m_CompileUnit = compileUnit;
		}

		public bool Move(IList<TemplateValue> templateValues, int? instructionRefId, int? instructionPartUId, string typeOfCompiler)
		{
			bool retVal = true;
			if (templateValues == null)
			{
				// A null list is treated as empty, so the Count check below needs no null guard.
				templateValues = new List<TemplateValue>(0);
			}

			// Template values with a missing instruction ref id or part uid are reported as
			// UnhandledValue. With no values and no ref id, nothing happens and the result is
			// true.
			if ((!instructionRefId.HasValue || !instructionPartUId.HasValue) && templateValues.Count > 0)
			{
				retVal = false;
				m_ErrorFeedback.LogPartError(ErrorKind.UnhandledValue, null);
			}
			else if (instructionRefId.HasValue)
			{
				// ref replaces the local list with a new copy, so the caller's list is left
				// untouched.
				ReplaceQuestionMarksByNotChosen(ref templateValues);
				using (this.m_IdentManager.Register(IdentManagerRegisterMode.ReadWrite))
				{
					// A ref id with no object behind it gives null here, which is reported as
					// IOPartNotExisting with the part uid and ref id.
					IInstruction instr = (IInstruction)this.m_IdentManager.Get(instructionRefId.Value);
					if (instr == null)
					{
						retVal = false;
						m_ErrorFeedback.LogPartError(ErrorKind.IOPartNotExisting,
							ErrorFeedbackExtension.GetNewExtendedErrorInfo(null, instructionPartUId, null, null, null, instructionRefId.Value, null, null, null, null, null, null, null));
					}
					else
					{
						// The values are stored under the compile unit's RefID and this part's
						// uid.
						instr.SetTemplateValueCompilerSelectorAndImplementation(this.m_CompileUnit.RefID, instructionPartUId.Value, templateValues, typeOfCompiler, true, false);
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Builds a new list in the same order and assigns it back through templateValues.
		/// </summary>
		private static void ReplaceQuestionMarksByNotChosen(ref IList<TemplateValue> templateValues)
		{
			IList<TemplateValue> tmpValues = templateValues;
			List<TemplateValue> newTemplateTypeList = new List<TemplateValue>();
			templateValues = null;

			if (tmpValues != null)
			{
				foreach (TemplateValue value in tmpValues)
				{
					TemplateValue resultingTemplateValue = value;
					// Only TemplateType entries are rewritten. For example, (TemplateType, "T",
					// "???") becomes (TemplateType, "T", "NOTCHOSEN"), while a cardinality or
					// operation with "???" is kept as is.
					if (value.Type == TemplateType.TemplateType && string.Equals("???", value.Value, StringComparison.InvariantCultureIgnoreCase))
					{
						resultingTemplateValue = new TemplateValue(value.Type, value.Name, TypeClass.NOTCHOSEN.ToString());
					}
					newTemplateTypeList.Add(resultingTemplateValue);
				}
			}

			templateValues = newTemplateTypeList;
		}
	}
}
