namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for A(uf)DB Block idents.
  /// </summary>
  internal class AufDBBlockXmlType : DBBlockXmlType
  {
  }
}
