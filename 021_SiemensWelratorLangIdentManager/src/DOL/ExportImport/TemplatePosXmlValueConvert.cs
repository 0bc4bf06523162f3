/*
 * Maps TemplatePos values to the text written to XML.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// Covert value between the TemplatePos enum and the XML string representation.
  /// </summary>
  internal static class TemplatePosXmlValueConvert
  {
    /// <summary>
    /// The four known members map to fixed lowercase literals equal to their names; any other value
    /// falls back to Enum.ToString, which gives a number for an undefined value.
    /// </summary>
    internal static string ToString(TemplatePos templatePos)
    {
      switch (templatePos)
      {
        case TemplatePos.undef:
          {
            return "undef";
          }
        case TemplatePos.source:
          {
            return "source";
          }
        case TemplatePos.dest:
          {
            return "dest";
          }
        case TemplatePos.operation:
          {
            return "operation";
          }
        default:
          return templatePos.ToString();
      }
    }
  }
}
