/*
 * Extends a constant with the name and reference id of its named value type.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class NamedValueXmlType : ConstantXmlType
  {
    /// <summary>
    /// The constant fields come from constantXmlType through the protected base copy constructor.
    /// </summary>
    public NamedValueXmlType(string namedValueTypeName, int namedValueTypeRefId, ConstantXmlType constantXmlType) : base(constantXmlType)
    {
      NamedValueTypeName = namedValueTypeName;
      NamedValueTypeRefId = namedValueTypeRefId;
    }

    public string NamedValueTypeName { get; set; }
    public int NamedValueTypeRefId { get; set; }
  }
}
