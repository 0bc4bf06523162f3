namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for This Block Indents.
  /// </summary>
  internal class ThisBlockXmlType
  {
  }
}
