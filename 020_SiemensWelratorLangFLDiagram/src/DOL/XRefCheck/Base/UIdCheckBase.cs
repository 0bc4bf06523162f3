/*
 * Shared base for UId checks over a block's cross-reference locations. It keeps the ident lookup,
 * compile unit ref id, parent block and configuration given at construction. Its helpers move an
 * ident's location from an old UId to a new one and format invalid UIds. Reporting goes to the
 * user through XRefCheckBase and always into the result log.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base
{
  internal abstract class UIdCheckBase
  {
    private readonly IBlock m_Parent;
    /// <summary>
    /// Optional; when null, GetCompileUnitInfo returns an empty string.
    /// </summary>
    private readonly Func<string> m_GetCompileUnitInfo;
    private readonly int m_CompileUnitRefId;
    private readonly BaseXRefCheckConfiguration m_Configuration;
    private readonly IIdentInfo m_IdentInfo;

    protected IBlock Parent
    {
      get
      {
        return m_Parent;
      }
    }

    protected BaseXRefCheckConfiguration Configuration
    {
      get
      {
        return this.m_Configuration;
      }
    }

    /// <summary>
    /// Parent, configuration and identInfo must be non-null; getCompileUnitInfo may be null.
    /// </summary>
    protected UIdCheckBase(IIdentInfo identInfo, int compileUnitRefId, IBlock parent, Func<string> getCompileUnitInfo, BaseXRefCheckConfiguration configuration)
    {
      if (parent == null)
        throw new ArgumentNullException(nameof (parent));
      if (configuration == null)
        throw new ArgumentNullException(nameof (configuration));
      if (identInfo == null)
        throw new ArgumentNullException(nameof (identInfo));
      this.m_CompileUnitRefId = compileUnitRefId;
      this.m_Parent = parent;
      this.m_GetCompileUnitInfo = getCompileUnitInfo;
      this.m_Configuration = configuration;
      this.m_IdentInfo = identInfo;
    }

    protected string GetCompileUnitInfo()
    {
      Func<string> action = this.m_GetCompileUnitInfo;
      if (action != null)
        return action();
      return string.Empty;
    }

    /// <summary>
    /// Adds the location under the new UId before deleting the one under the old UId. When the old
    /// location is found, its access kind, line, name, operation id and hidden flag are copied.
    /// Otherwise a default location with zero line and operation id and no name is added. A null
    /// ident is ignored.
    /// </summary>
    protected void UpdateUIdOfIIdentXRefLocation(IIdent ident, int oldUId, int newUId)
    {
      if (ident == null)
        return;
      int compileUnitRefId = this.m_CompileUnitRefId;
      CrossRefLocation? xrefLocationFromIdent = this.m_IdentInfo.GetXRefLocationFromIdent(ident, compileUnitRefId, oldUId);
      if (!xrefLocationFromIdent.HasValue)
        ident.AddLocation(new CrossRefLocation(CrossRefAccessKind.Default, 0, (string) null, compileUnitRefId, 0, newUId, false));
      else
        ident.AddLocation(new CrossRefLocation(xrefLocationFromIdent.Value.AccessKind, xrefLocationFromIdent.Value.LineNo, xrefLocationFromIdent.Value.Name, compileUnitRefId, xrefLocationFromIdent.Value.OperationId, newUId, xrefLocationFromIdent.Value.Hidden));
      ident.DeleteLocation(compileUnitRefId, oldUId);
    }

    /// <summary>
    /// Returns null for an empty list. Otherwise it returns the header on its own line, then the
    /// UIds joined by commas: for example, [3, 7] gives the header followed by "3, 7".
    /// </summary>
    protected string GetStringFromUidsWithError(IList<int> uidsWithError, string headerMessage)
    {
      if (uidsWithError.Count <= 0)
        return (string) null;
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.AppendLine(headerMessage);
      for (int index = 0; index < uidsWithError.Count; ++index)
      {
        stringBuilder.Append(uidsWithError[index]);
        if (index != uidsWithError.Count - 1)
          stringBuilder.Append(", ");
      }
      return stringBuilder.ToString();
    }

    protected void ShowMessageToUser(bool notify, XRefCheckNotifyTypeEnum notifyType, string message)
    {
      XRefCheckBase.ShowMessageToUser(notify, notifyType, message);
    }

    protected void DisplayErrorMessageForCheckUIdsOfNetwork(XRefCheckResult result, IList<int> uidsWithError)
    {
      if (result == null)
        throw new ArgumentNullException(nameof (result));
      // The text is built lazily by one provider that feeds both the user message and the result
      // log. With an empty list, the log gets the no-inconsistency line.
      Func<string> logMsgProvider = (Func<string>) (() => {
        string fromUidsWithError = this.GetStringFromUidsWithError(uidsWithError, "The following UId(s) are invalid in the network:");
        return "UIds check result:\r\n" + (string.IsNullOrWhiteSpace(fromUidsWithError) ? "  No inconsitency found." : fromUidsWithError);
      });
      // The user is notified only when invalid UIds exist and notifying is not set to None; the
      // log entry is written in every case.
      if (uidsWithError.Count > 0 && this.Configuration.NotifyTypeFlag != XRefCheckNotifyTypeEnum.None)
      {
        string str = this.GetCompileUnitInfo() + "\r\n" + logMsgProvider();
        this.ShowMessageToUser(true, this.Configuration.NotifyTypeFlag, str);
      }
      result.LogMessageForStep(logMsgProvider, true);
    }
  }
}
