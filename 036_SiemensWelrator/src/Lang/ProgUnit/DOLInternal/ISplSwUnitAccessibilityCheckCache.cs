/*
 * A cache that is controlled only through Start and Stop.
 */
namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
  public interface ISplSwUnitAccessibilityCheckCache
  {
    void Start();

    void Stop();
  }
}
