/*
 * Describes one generic parameter by its type string, its optional interface section and its
 * template reference type.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface IGenericParameterEOM : ITypeDataEOM
  {
    Nullable<Section> Section { get; }
    string TemplateReferenceType { get; }
  }
}
