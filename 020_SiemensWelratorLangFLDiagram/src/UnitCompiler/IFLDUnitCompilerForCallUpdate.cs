/*
 * The view of the FLD unit compiler used for call updates. It exposes the ident manager, code
 * block and compile unit, and tells whether the compile unit is locked. It also rewrites XML from
 * operand update infos, logs messages and builds a new FLD net with the given feedback context and
 * error logger.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
  internal interface IFLDUnitCompilerForCallUpdate
  {
    IIdentManager IdentManager { get; }
    ICodeBlock CodeBlock { get; }
    ICompileUnit CompileUnit { get; }
    bool IsCompileUnitLocked();
    bool UpdateXml(XmlDocument xmlDocument, IEnumerable<OperandUpdateInfo> operandUpdateInfos);
    /// <summary>
    /// messageArguments is a params array, so the message arguments can be written inline after
    /// uid.
    /// </summary>
    void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy, int uid, params object[] messageArguments);
    IFLDNet GetNewFLDNet(IFeedbackContext compileFeedbackContext, IErrorLogger errorLogger);
  }
}
