/*
 * Maps TemplateType values to the text written to XML.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// Covert value between the TemplateType enum and the XML string representation.
  /// </summary>
  internal static class TemplateTypeXmlValueConvert
  {
    /// <summary>
    /// The four known members map to fixed lowercase literals equal to their names; any other value
    /// falls back to Enum.ToString, which gives a number for an undefined value.
    /// </summary>
    internal static string ToString(TemplateType templateType)
    {
      switch (templateType)
      {
        case TemplateType.undef:
          {
            return "undef";
          }
        case TemplateType.type:
          {
            return "type";
          }
        case TemplateType.cardinality:
          {
            return "cardinality";
          }
        case TemplateType.operation:
          {
            return "operation";
          }
        default:
          return templateType.ToString();
      }
    }
  }
}
