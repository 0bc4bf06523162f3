/*
 * Describes an instruction by name, version and an optional flag for whether ENO can be
 * deactivated, plus its template variables and generic parameters.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface IInstructionDataEOM
  {
    string Name { get; }
    Nullable<bool> EnoIsDeactivateable { get; }
    string Version { get; }
    IEnumerable<ITemplateVariableEOM> TemplateVariables { get; }
    IEnumerable<IGenericParameterEOM> GenericInterface { get; }
  }
}
