namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for structure access,
  /// it's derived from SimaticStorageXmlType.
  /// </summary>
  internal class DataTypeAccessXmlType : SimaticStorageXmlType
  {
  }
}
