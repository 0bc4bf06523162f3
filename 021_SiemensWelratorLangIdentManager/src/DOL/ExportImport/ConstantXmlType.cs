/*
 * Holds a typed constant for XML transfer: its type, format and format flags, and its initial
 * value both as parsed init info and as string.
 */
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.ExportImport.XmlConvert;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class ConstantXmlType
  {

    public ConstantXmlType()
    {
      
    }
    /// <summary>
    /// Protected copy constructor for derived types such as NamedValueXmlType; it copies all five
    /// properties, and the reference-typed ones end up pointing at the same objects as the source.
    /// </summary>
    protected ConstantXmlType(ConstantXmlType constantXmlType)
    {
      ImType = constantXmlType.ImType;
      Format = constantXmlType.Format;
      Value = constantXmlType.Value;
      ValueString = constantXmlType.ValueString;
      FormatFlags = constantXmlType.FormatFlags;
    }

    public IImType ImType { get; set; }

    public Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format Format { get; set; }
    public IInitInfo Value { get; set; }
    public string ValueString { get; set; }

    public FormatFlags FormatFlags { get; set; }
  }

}
