/*
 * Shared view that gives a type as a string, reused by parameter, variable and indirect access
 * data.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface ITypeDataEOM
  {
    string Type { get; }
  }
}
