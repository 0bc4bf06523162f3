using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  /// <summary>
  /// Offered by a code element of a software unit whose access qualifier (e.g. published or unit-internal) can be
  /// changed, as an upload does to match the loaded data.
  /// </summary>
  public interface IUnitElementAccessUpdater
  {
    void UpdateElementAccess(UnitElementAccess elementAccess);
  }
}
