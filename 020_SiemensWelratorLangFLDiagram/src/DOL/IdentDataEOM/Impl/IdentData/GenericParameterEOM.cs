/*
 * Plain settable container for a generic parameter: a nullable section, a template reference type
 * string and a type string, with no checks on any member.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
  internal class GenericParameterEOM : IGenericParameterEOM
  {
    public GenericParameterEOM()
    {
    }

    public Section? Section { get; set; }

    public string TemplateReferenceType { get; set; }

    public string Type { get; set; }
  }
}
