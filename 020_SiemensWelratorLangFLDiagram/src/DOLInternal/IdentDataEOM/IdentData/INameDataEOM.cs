/*
 * Shared name view, reused by the local and global variable descriptions.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface INameDataEOM
  {
    string Name { get; }
  }
}
