/*
 * Stands for a label ident; the class carries no data of its own.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class LabelXmlType
  {
  }
}
