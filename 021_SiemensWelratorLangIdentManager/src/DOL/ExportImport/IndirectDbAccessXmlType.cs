using Siemens.Welrator.Lang.IdentManager.DOLInternal.XmlMigration;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for structure access (INST & INSTBLK),
  /// it's derived from SimaticStorageXmlType.
  /// </summary>
  internal class IndirectDbAccessXmlType : SimaticStorageXmlType
  {
  }
}
