using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogicPLInterface.TIA.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.DictId
{
  /// <summary>
  /// XRef check adapter for the DictId XRef check.
  /// 
  /// Tipp: In this case it might make sense to treat empty compile units as successful. This means we will not show messages if no unit is found.
  /// </summary>
  internal class FLDDictIdCheckAdapter
  {
    #region Fields

    private IFLDNet m_Net;
    ICompileUnit m_CompileUnit;
    IBlock m_Parent;

    private BaseXRefCheckConfiguration m_Configuration;

    private Func<string> m_GetCompileUnitInfo;

    /// <summary>
    /// This header is logged for every kind of error found, including duplicates, gate-type
    /// comments and wire comments, not only for missing ids.
    /// </summary>
    private const String c_headerMessage =
     "The following UId(s) know an 'element comment / DictId' but there is no element comment with that number (brocken link):";

    #endregion Fields

    #region Construction and destruction

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="net">The net that we check</param>
    /// <param name="compileUnit">The current compile unit (does not control it's validity)</param>
    /// <param name="parent">parent block</param>
    /// <param name="configuration">Configuration</param>
    /// <param name="getCompileUnitInfo">Function that returns information about the currently parsed compileunit</param>
    public FLDDictIdCheckAdapter(IFLDNet net, ICompileUnit compileUnit, IBlock parent, BaseXRefCheckConfiguration configuration, Func<string> getCompileUnitInfo)
    {
      if(net == null)
      {
        throw new ArgumentNullException("net");
      }

      if(compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }

      if(parent == null)
      {
        throw new ArgumentNullException("parent");
      }

      if(configuration == null)
      {
        throw new ArgumentNullException("configuration");
      }

      if(getCompileUnitInfo == null)
      {
        throw new ArgumentNullException("getCompileUnitInfo");
      }

      this.m_Net = net;
      this.m_CompileUnit = compileUnit;
      this.m_Parent = parent;
      this.m_Configuration = configuration;

      // Added for deskription
      this.m_GetCompileUnitInfo = getCompileUnitInfo;
    }

    #endregion Construction and destruction

    #region Properties

    /// <summary>
    /// Configuration
    /// </summary>
    private BaseXRefCheckConfiguration Configuration
    {
      get
      {
        return this.m_Configuration;
      }
    }

    #endregion Properties

    #region Overridables and defaults

    /// <summary>
    /// Returns information about the compile unit
    /// </summary>
    /// <returns>string</returns>
    protected string GetCompileUnitInfo()
    {
      // The constructor rejects null, so the empty-string fallback only matters if the field is
      // cleared later.
      if(m_GetCompileUnitInfo != null)
      {
        return m_GetCompileUnitInfo();
      }

      return String.Empty;
    }
    #endregion Overridables and defaults

    #region Helper methods

    /// <summary>
    /// Creates a formatted string from the passed uid's list.
    /// </summary>
    /// <param name="headerMessage">The header message to add at the beginning of the result text</param>
    /// <param name="uidsWithError">list of UIds to add to the result test</param>
    /// <returns>The created text, null if passed uidsWithError is empty</returns>
    protected string GetStringFromUidsWithError(IList<int> uidsWithError, string headerMessage)
    {
      // An empty list gives null and not just the header, so the caller can tell that nothing was
      // found.
      if(uidsWithError.Count > 0)
      {
        var message = new StringBuilder();
        message.AppendLine(headerMessage);
        // The UIds are joined as "a, b, c" with no trailing separator. For example, [3, 7] gives
        // "3, 7" under the header line.
        for(int i = 0; i < uidsWithError.Count; i++)
        {
          message.Append(uidsWithError[i]);
          if(i != uidsWithError.Count - 1)
          {
            message.Append(", ");
          }
        }
        return message.ToString();
      }
      return null;
    }

    /// <summary>
    /// Display user message if the Dict Id check failed.
    /// </summary>
    /// <param name="result">result of xref check</param>
    /// <param name="uidsWithError">List of all uid where the errors was detected.</param>    
    private void DisplayErrorMessageForCheckDictId(XRefCheckResult result, IList<int> uidsWithError)
    {
      if(result == null)
        throw new ArgumentNullException("result");

      // Built lazily, so the text is only produced when the log step or the user message actually
      // needs it.
      Func<String> getLogMessage = () =>
      {
        string message = GetStringFromUidsWithError(uidsWithError, c_headerMessage);
        // Null or whitespace from the formatter becomes the "no inconsistency" line, so the log
        // always has a result line.
        return "DictId check result:\r\n" + (string.IsNullOrWhiteSpace(message) ? "  No inconsitency found." : message);
      };

      // display error message if notify type is not none
      if(uidsWithError.Count > 0 && Configuration.NotifyTypeFlag != XRefCheckNotifyTypeEnum.None)
      {
        // The compile unit info goes first so the user can see which unit the UIds belong to.
        string uiMessage = GetCompileUnitInfo() + "\r\n" + getLogMessage();
        ShowMessageToUser(true, Configuration.NotifyTypeFlag, uiMessage);
      }

      result.LogMessageForStep(getLogMessage, true);
    }

    /// <summary>
    /// Show the message to the user. 
    /// </summary>
    /// <param name="notify">if true, message will be displayed</param>
    /// <param name="notifyType">if to be displayed, here the type can be defined where and how the message is displayed</param>
    /// <param name="message">message to show</param>
    private void ShowMessageToUser(bool notify, XRefCheckNotifyTypeEnum notifyType, string message)
    {
      XRefCheckBase.ShowMessageToUser(notify, notifyType, message);
    }

    #endregion Helper methods

    #region Public stuff

    /// <summary>
    /// Checks a stored net (and its compile unit) for wrong stored element comments IDEs and if wished repair the inconsitencies with new IDs.
    /// 
    /// WAZ3: The old model had element comment identifiers (DictIds) that does not exist in the compile unit. This check has to be deactivated when we 
    /// repair was done.
    /// </summary>
    /// <returns>result for this checks</returns>
    /// STEP 8 : Xrefcheck for Dict Ids
    public XRefCheckResult CheckDictId()
    {
      // The repair flag comes from the configuration, so with repair on this call changes the net
      // and the compile unit.
      var internalXrefCheck = new FLDDictIdCheck(this.m_Net, this.m_CompileUnit, this.Configuration.Repair);
      IList<int> uidsWithError = internalXrefCheck.CheckDictId();

      XRefCheckResult result = new XRefCheckResult();

      // The error count is the number of list entries. A UId listed twice, for example a duplicate
      // that was also invalid, is counted twice.
      if(uidsWithError != null && uidsWithError.Count > 0)
        result.IncrementErrorCount(uidsWithError.Count);

      // Create user message
      this.DisplayErrorMessageForCheckDictId(result, uidsWithError);

      return result;
    }

    #endregion Public stuff

  }
}
