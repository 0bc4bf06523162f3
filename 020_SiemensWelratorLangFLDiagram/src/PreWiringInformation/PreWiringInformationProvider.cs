/*
 * Answers, for LAD, FBD, F_LAD and F_FBD compile units, which operand is pre-wired to a parameter
 * of a call. It asks a strategy for an ident ref id and resolves that id through the compile
 * unit's ident manager. The parameterless constructor uses NetObjectBasedStrategy, and
 * OnRequestNewInstance builds instances that way; the other constructor accepts any non-null
 * strategy.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.TIA.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.PreWiringInformation
{
  internal class PreWiringInformationProvider :
    AbstractDlc,
    IPreWiringInformationProvider
  {
    private IPreWiringInformationStrategy m_Strategy;

    public PreWiringInformationProvider()
    {
      m_Strategy  = new NetObjectBasedStrategy();
    }

    public PreWiringInformationProvider(IPreWiringInformationStrategy strategy)
    {
      this.m_Strategy = strategy ?? throw new ArgumentNullException(nameof(strategy));
    }

    public bool TryDeterminePreWiredOperandOfFbCallParameter(ICompileUnit compileUnit, int idbUid,
      string parameterName, out IOperand operandIdent)
    {
      if (compileUnit == null) throw new ArgumentNullException("compileUnit");
      if (parameterName == null) throw new ArgumentNullException("parameterName");

      // Compile units in other languages are rejected with an ArgumentException rather than
      // reported as not found.
      if (!this.IsResponsibleFor(compileUnit.ProgrammingLanguage))
      {
        throw new ArgumentException("Unexpected programming language " + compileUnit.ProgrammingLanguage, "compileUnit");
      }

      operandIdent = null;
      int identId;
      if (this.m_Strategy.TryToGetOperandIdentRefId(compileUnit, idbUid, parameterName, out identId ))
      {
        // The as cast leaves operandIdent null when the ident found is not an IOperand.
        operandIdent = compileUnit.Parent.IdentManager.Get(identId) as IOperand;
      }
      // True is returned whenever nothing is thrown, even when no operand was found, so callers
      // must test operandIdent for null.
      return true;
    }

    public void Release()
    {
      // nothing to do
    }

    private bool IsResponsibleFor(ProgrammingLanguage programmingLanguage)
    {
      if (programmingLanguage == ProgrammingLanguage.LAD || 
          programmingLanguage == ProgrammingLanguage.FBD ||
          programmingLanguage == ProgrammingLanguage.F_LAD ||
          programmingLanguage == ProgrammingLanguage.F_FBD )
      {
        return true;
      }
      return false;
    }

    protected override IDlc OnRequestNewInstance()
    {
      return new PreWiringInformationProvider();
    }
  }
}
