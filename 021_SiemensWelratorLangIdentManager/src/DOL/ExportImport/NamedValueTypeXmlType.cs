/*
 * Holds a named value type for XML transfer: its type class and type RId, its default value as
 * source text and as parsed init info, and an access qualifier.
 */
using System.Xml.Serialization;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class NamedValueTypeXmlType
  {
    public TypeClass Type { get; set; }
    public uint TypeRId { get; set; }
    public string SourceDefaultValue { get; set; }
    public IInitInfo DefaultValue { get; set; }
    public UnitElementAccess AccessQualifier { get; set; }
  }
}
