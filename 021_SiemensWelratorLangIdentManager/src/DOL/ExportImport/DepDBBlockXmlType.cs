namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for Dep DB (read only Block) idents (DbInstance)
  /// </summary>
  internal class DepDBBlockXmlType : DBBlockXmlType
  {
  }
}
