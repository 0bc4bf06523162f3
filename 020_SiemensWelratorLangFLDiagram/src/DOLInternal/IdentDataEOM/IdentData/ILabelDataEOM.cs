/*
 * Describes a label, which carries nothing but its name.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface ILabelDataEOM
  {
    string Name { get; }
  }
}
