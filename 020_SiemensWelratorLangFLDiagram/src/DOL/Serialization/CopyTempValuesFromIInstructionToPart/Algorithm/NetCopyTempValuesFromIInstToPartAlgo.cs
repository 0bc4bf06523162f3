/*
 * Reads the template values of an instruction usage for one part of the compile unit passed in,
 * through the ident manager. Copy looks up the instruction, gets the usage at the compile unit and
 * part UId, and returns its template values. Any TypeClass value equal to NotChosen is replaced by
 * "???" in the returned list. Missing IDs or a missing instruction are logged as UnhandledValue
 * and make Copy return false.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CopyTempValuesFromIInstructionToPart.Algorithm
{
  internal class NetCopyTempValuesFromIInstToPartAlgo
  {
    private IIdentManager               m_IdentManager;
    private IErrorFeedback              m_ErrorFeedback;
    private PlcLanguages.BlockLogic.ICompileUnit m_CompileUnit;


    public NetCopyTempValuesFromIInstToPartAlgo(IIdentManager identManager, IErrorFeedback errorFeedback, PlcLanguages.BlockLogic.ICompileUnit compileUnit)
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

      m_IdentManager = identManager;
      m_ErrorFeedback = errorFeedback;
      m_CompileUnit = compileUnit;
    }


    /// <summary>
    /// Builds a new list in the same order, replacing only TypeClass entries whose value matches
    /// NotChosen case-insensitively; a null input gives an empty list, never null.
    /// </summary>
    private static void ReplaceNotChosenByQuestionMarks(ref IList<TemplateValue> templateValues)
    {
      IList<TemplateValue> oldTemplateValues = templateValues;

      IList<TemplateValue> newTemplateValues = new List<TemplateValue>();
      templateValues = null;

      if (oldTemplateValues != null)
      {
        foreach (TemplateValue templateValue in oldTemplateValues)
        {
          TemplateValue newTemplateValue = templateValue;
          if (templateValue.Type == TemplateType.TypeClass)
          {
            if (String.Equals(TypeClass.NotChosen.ToString(), templateValue.Value, StringComparison.InvariantCultureIgnoreCase))
            {
              newTemplateValue = new TemplateValue(templateValue.Type, templateValue.Name, "???");
            }
          }
          newTemplateValues.Add(newTemplateValue);
        }
      }

      templateValues = newTemplateValues;
    }



    /// <summary>
    /// On failure templateValues stays null; on success it is never null, since a missing usage
    /// still leads to an empty list.
    /// </summary>
    public bool Copy(int? instructionRefId, int? instructionPartUId, out IList<TemplateValue> templateValues)
    {
      bool success = true;
      templateValues = null;

      if (instructionRefId == null || instructionPartUId == null)
      {
        success = false;
        m_ErrorFeedback.LogPartError(ErrorKind.UnhandledValue, null);
      }
      else
      {

        // The registration is disposed when the block ends, and also on the early return below.
        using (m_IdentManager.Register(IdentManagerRegisterMode.ReadOnly))
        {
          // The cast throws InvalidCastException if the object found for the ID is not an
          // IInstruction.
          IInstruction instruction = (IInstruction) m_IdentManager.Get((int) instructionRefId);

          if (instruction == null)
          {
            success = false;
            m_ErrorFeedback.LogPartError(ErrorKind.UnhandledValue, null);
            return success;
          }

          IInstructionUsage instructionUsageForLocation = instruction.GetInstructionUsageForLocation(m_CompileUnit.RefID, (int) instructionPartUId);
          // A null usage gives null here, which the next call turns into an empty list.
          templateValues = instructionUsageForLocation?.TemplateValueHandler.GetTemplateValues();
          ReplaceNotChosenByQuestionMarks(ref templateValues);
        }
      }

      return success;
    }
  }
}
