/*
 * Holds one element of an access path for XML transfer: its name, the idents used as its indices,
 * its element and array types, and its dereference flags.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;


namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class AccessObjectXmlType
  {
    public List<IdentXmlType> IndexIdents { get; set; }
    public string Name { get; set; }
    public IImType ImType { get; set; }
    public IImType ImArrayType { get; set; }
    public DerefFlags DerefFlagsValue { get; set; }
  }
}
