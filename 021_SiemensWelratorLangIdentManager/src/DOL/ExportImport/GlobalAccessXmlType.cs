namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  using System.Xml.Serialization;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

  /// <summary>
  /// This class contains content specific xml elements for structure access (GLOBAL),
  /// it's derived from SimaticStorageXmlType.
  /// </summary>
  internal class GlobalAccessXmlType : SimaticStorageXmlType
  {
    /// <summary>
    /// Number of the accessed DB and the memory area that is accessed.
    /// </summary>
    public uint DbNumber { get; set; }
    public ParameterArea AccessedArea { get; set; }
  }
}
