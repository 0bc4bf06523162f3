/*
 * Wraps the nested description of the ident that a reference points at.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface IReferenceDataEOM
  {
    IIdentDataEOM ReferencedIdent { get; }
  }
}
