namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for MTH Block idents.
  /// </summary>
  internal class MTHBlockXmlType : CodeBlockOperandXmlType
  {
  }
}
