/*
 * Immutable cache entry: a payload, a delete mark and an integer group tag, all fixed at
 * construction.
 */
namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
  internal class CacheElement
  {
    public CacheElement(object payload, bool markedForDeleteTag, int tag)
    {
      MarkedToDelete = markedForDeleteTag;
      PayLoad = payload;
      Tag = tag;
    }

    public object PayLoad { get; }

    public bool MarkedToDelete { get; }

    public int Tag { get; }
  }
}
