namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for FBT Block. (Family Type)
  /// </summary>
  internal class FBTBlockXmlType : TypeOperandXmlType
  {
  }
}
