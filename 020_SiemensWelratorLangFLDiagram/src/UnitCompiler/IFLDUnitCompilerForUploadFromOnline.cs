/*
 * Compiler services for upload from online: checking IFR text, updating XML from operand update
 * infos, and telling whether merged idents contain ref id changes.
 */
using System.Xml;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
  interface IFLDUnitCompilerForUploadFromOnline
  {
    /// <summary>
    /// ifrXml is passed by ref, so the call can replace the caller's string.
    /// </summary>
    bool CheckIFR(ref string ifrXml);
    bool UpdateXml(XmlDocument xmlDocument, IEnumerable<OperandUpdateInfo> operandUpdateInfos);
    bool MergedIdentListContainsRefIdChanges(IList<OperandUpdateInfo> mergedIdents);
  }
}
