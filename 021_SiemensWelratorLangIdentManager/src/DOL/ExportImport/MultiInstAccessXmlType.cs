using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for structure access (MULTIDB),
  /// it's derived from SimaticStorageXmlType.
  /// </summary>
  internal class MultiInstAccessXmlType : SimaticStorageXmlType
  {
    /// <summary>
    /// Offsets of the instance in the classic, retain and volatile areas.
    /// </summary>
    public uint ClassicAbsOffset { get; set; }
    public uint RetainAbsOffset { get; set; }
    public uint VolatileAbsOffset { get; set; }
  }

}
