/*
 * Holds an alarm ident's common ident data together with a block parameter name.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class AlarmXmlType
  {
    public IdentXmlType Ident { get; set; }
    public string BlockParameterInfoName { get; set; }
  }
}
