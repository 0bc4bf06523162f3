namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for skipped ident.
  /// </summary>
  internal class EmptyIdentXmlType
  {
  }
}
