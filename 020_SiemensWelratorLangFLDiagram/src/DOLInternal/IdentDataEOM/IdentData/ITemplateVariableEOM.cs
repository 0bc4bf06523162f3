/*
 * Names one template variable of an instruction and gives its template type.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface ITemplateVariableEOM
  {
    string Name { get; }
    TemplateType Type { get; }
  }
}
