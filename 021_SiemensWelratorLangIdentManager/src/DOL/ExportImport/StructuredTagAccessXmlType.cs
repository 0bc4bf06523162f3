namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for structure access Structured tag (ACCESS).
  /// It's derived from SimpleAccessXmlType.
  /// </summary>
  internal class StructuredTagAccessXmlType : SimpleAccessXmlType
  {
    /// <summary>
    /// Name of the UDT of the structured tag.
    /// </summary>
    public string UDTName { get; set; }
  }
}
