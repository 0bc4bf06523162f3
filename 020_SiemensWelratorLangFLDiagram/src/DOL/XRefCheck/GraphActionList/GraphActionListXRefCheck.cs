/*
 * Cross-reference check for a Graph Action List compile unit. Its configuration turns off user
 * notification, debug feedback, the UId range step and the detailed location step, and keeps only
 * the repair flag. The expected locations come from the cross-reference owner rather than from a
 * network.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency.XRef;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.GraphActionList
{
  internal class GraphActionListXRefCheck : XRefCheckBase
  {
    private readonly IXRefOwner m_XRefOwner;

    public GraphActionListXRefCheck(ICompileUnit compileUnit, global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, IXRefOwner xRefOwner, bool repair)
      : base(compileUnit, identManager, new BaseXRefCheckConfiguration(repair)
      {
        LogFeedbackMessageInDebugMode = false,
        CheckLocationDetails = false,
        CheckUIdRange = false,
        NotifyTypeFlag = XRefCheckNotifyTypeEnum.None
      })
    {
      if (xRefOwner == null)
        throw new ArgumentNullException(nameof (xRefOwner));
      this.m_XRefOwner = xRefOwner;
    }

    protected override string LanguageName
    {
      get
      {
        // The language name is the text form of the compile unit's programming language.
        return this.CompileUnit.ProgrammingLanguage.ToString();
      }
    }

    protected override void AddXRefLocationsOfSourceNet(IDictionary<int, IList<CrossRefLocation>> knownXRefLocations)
    {
      if (this.m_XRefOwner == null)
        return;
      // Each owner entry maps a key that IdentManager.Get resolves to an ident. That ident is
      // looked up once per entry, and each of its locations is recorded under the location's own
      // UId.
      foreach (KeyValuePair<int, IList<CrossRefLocation>> xrefLocation in this.m_XRefOwner.GetXRefLocations())
      {
        IIdent ident = this.IdentManager.Get(xrefLocation.Key);
        foreach (CrossRefLocation crossRefLocation in (IEnumerable<CrossRefLocation>) xrefLocation.Value)
          this.StoreXRefLocations(knownXRefLocations, ident, crossRefLocation.UId);
      }
    }
  }
}
