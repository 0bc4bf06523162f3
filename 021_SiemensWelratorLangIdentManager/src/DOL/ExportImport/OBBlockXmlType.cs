namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for OB-Block idents.
  /// </summary>
  internal class OBBlockXmlType : CodeBlockOperandXmlType
  {
  }
}
