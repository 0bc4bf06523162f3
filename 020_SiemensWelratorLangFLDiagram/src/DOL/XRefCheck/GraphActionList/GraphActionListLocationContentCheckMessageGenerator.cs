/*
 * Builds the text report for a Graph Action List location check. GetMessage opens a fresh log
 * buffer and lets the base LogMessages walk the check and repair containers with a
 * compile-unit-to-network-number map. It returns the collected text together with the result of
 * LogMessages. The three overrides are the callbacks that append warning, error and repair lines
 * to that buffer.
 */
using System;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.GraphActionList
{
  internal class GraphActionListLocationContentCheckMessageGenerator : CheckXRefLocationContentBase
  {
    /// <summary>
    /// Non-null only during GetMessage; the overrides write into it, so they must be called from
    /// inside LogMessages.
    /// </summary>
    private StringBuilder m_Log;

    public GraphActionListLocationContentCheckMessageGenerator(IBlockLogicExtractionInterface blockLogicExtractionInterface)
      : base(blockLogicExtractionInterface)
    {
    }

    public bool GetMessage(ICompileUnit compileUnit, bool wasRepairRun, bool blockRequiresCompile, IResultContainerForCUC checkResultContainer, IResultContainerForCUC repairResultContainer, out string message)
    {
      if (compileUnit == null)
        throw new ArgumentNullException(nameof (compileUnit));
      this.m_Log = new StringBuilder();
      bool nothingFound = true;
      // nothingFound starts true and is passed by value, so any change to it stays inside the
      // base.
      bool result = this.LogMessages(wasRepairRun, blockRequiresCompile, nothingFound, CheckXRefLocationContentBase.GetCompileUnitRefIdToNetworkNumberDict(compileUnit.Parent.CompileUnits), compileUnit, checkResultContainer, repairResultContainer);
      message = this.m_Log.ToString();
      // Cleared so the builder does not outlive the call.
      this.m_Log = (StringBuilder) null;
      return result;
    }

    protected override void LogDetailLocationCompareWarning(string details, ICompileUnit compileUnit)
    {
      this.m_Log.AppendFormat("Warning: Graph Action List detailed location check: The following idents have unexpected XRefLocation details: {0}", (object) details);
      this.m_Log.AppendLine();
    }

    protected override void LogDetailLocationCompareError(string details, ICompileUnit compileUnit)
    {
      this.m_Log.AppendFormat("Error: Graph Action List detailed location check: The following idents have unexpected XRefLocation details: {0}", (object) details);
      this.m_Log.AppendLine();
    }

    protected override void LogDetailLocationCompareRepair(string details, ICompileUnit compileUnit)
    {
      this.m_Log.AppendFormat("Repair: Graph Action List detailed location check: The XRefLocation details of thefollowing idents have been updated: {0}", (object) details);
      this.m_Log.AppendLine();
    }
  }
}
