namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for FC-Block idents.
  /// </summary>
  internal class FCBlockXmlType : CodeBlockOperandXmlType
  {
  }
}
