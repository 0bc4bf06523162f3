/*
 * Holds a reference operand: the ident it refers to and its type.
 */
using System.Xml.Serialization;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class ReferenceOperandXmlType
  {
    public IdentXmlType ReferencedIdent { get; set; }
    public IImType SplType { get; set; }
  }
}
