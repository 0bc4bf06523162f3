namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using System.Collections.Generic;
  using System.Xml;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

  /// <summary>
  /// Helpers for handling changed reference ids in the identifiers merged from referenced blocks.
  /// </summary>
  public interface IUnitCompilerServices
  {
    /// <summary>
    /// May check the given list of identifiers for changes in OperandUpdateInfo.changedRefId property when
    /// the element-update-mode is be not set to 'Compiler'.
    /// </summary>
    /// <param name="mergedIdents">List of identifiers of all referenced blocks to merge identifiers of all fbs</param>
    /// <returns>True, if at least one ident has to be consider as `changed`.</returns>
    bool MergedIdentListContainsRefIdChanges(IList<OperandUpdateInfo> mergedIdents);
    /// <summary>
    /// Rewrites old reference ids in the given document in place. The returned flag reports whether
    /// it succeeded or changed anything.
    /// </summary>
    bool ReplaceOldRefIdInXml(XmlDocument xmlDocument, IEnumerable<OperandUpdateInfo> operandUpdateInfos);
  }
}
