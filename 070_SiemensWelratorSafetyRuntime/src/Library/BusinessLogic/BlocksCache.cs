/*
 * Caches payload objects per library key, with one bucket for each key's F-CPU, and tags each
 * entry with a group id so a whole group can be fetched or dropped later. Adding and looking up
 * first prune the cache: buckets whose CPU is no longer valid are removed, and so are keys that
 * can report themselves invalid. Group traversal prunes the same way while it filters. A change of
 * safety system version clears everything.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
  internal class BlocksCache<TKey> : IFLibElementCache<TKey>, IBlockValidationConsumer where TKey : ILibraryInformationObject
  {
    /// <summary>
    /// Two levels: the outer map is keyed by CPU and the inner map is keyed by the library key.
    /// </summary>
    private readonly IDictionary<IFCpu, IDictionary<TKey, CacheElement>> m_Cache = new Dictionary<IFCpu, IDictionary<TKey, CacheElement>>();

    public void AddWithGroupIDAndMarkForDelete(TKey key, object element, int groupId)
    {
      CleanUpCache();
      IDictionary<TKey, CacheElement> bucket;
      if (!m_Cache.TryGetValue(key.FCpu, out bucket))
      {
        bucket = new Dictionary<TKey, CacheElement>();
        m_Cache.Add(key.FCpu, bucket);
      }

      // For a duplicate key the first element is kept, and the new element and group id are
      // ignored.
      if (!bucket.ContainsKey(key))
      {
        // This is the only add path in the class and it always sets the delete mark, so every
        // entry can be found by the group methods.
        bucket.Add(key, new CacheElement(element, true, groupId));
      }
    }

    public void Remove(TKey key)
    {
      // No pruning here, and the dictionary indexer throws KeyNotFoundException when the key's CPU
      // has no bucket.
      m_Cache[key.FCpu].Remove(key);
    }

    public bool TryGetValue<T>(TKey key, out T payload)
    {
      CleanUpCache();
      CacheElement payLoadObject = null;
      IDictionary<TKey, CacheElement> bucket;
      if (m_Cache.TryGetValue(key.FCpu, out bucket))
      {
        bucket.TryGetValue(key, out payLoadObject);
      }

      object payLoad = payLoadObject?.PayLoad;

      // A stored null payload is reported as a miss, the same as an absent key.
      if (payLoad != null)
      {
        // The cast throws InvalidCastException if the stored payload is not a T.
        payload = (T)payLoad;
        return true;
      }


      payload = default(T);
      return false;
    }

    public List<T> GetValuesOfGroupForDelete<T>(int groupID) where T : class
    {
      var result = new List<T>();

      // The traversal also prunes invalid CPUs and keys as a side effect of this read.
      foreach (var payLoad in TraversForGroupId(groupID).Select(t => t.PayLoad))
      {
        var element = payLoad as T;

        // A null payload also ends up here, because "as T" on null gives null; the first such
        // payload stops the whole call.
        if (element == null)
        {
          throw new System.InvalidOperationException("object" + payLoad + "cannot be cast to defined type in type-parameter T: " + typeof(T).Name);
        }

        result.Add(element);
      }

      return result;
    }

    //here we clear only cache entries which belongs to the group identif. by groupID
    public void DropElementsOfGroup(int groupID)
    {
      // With delete set, matching entries are removed and the returned empty list is ignored.
      TraversForGroupId(groupID, true);
    }

    public void ClearAll()
    {
      m_Cache.Clear();
    }

    private void CleanUpCache()
    {
      // Removals are collected and applied after each loop, because changing a dictionary while
      // enumerating it throws.
      IList<IFCpu> cpusToDelete = new List<IFCpu>();
      foreach (var cpuBucket in m_Cache)
      {
        //The CPu object is no longer valid in the case of changed failsafe system version
        if (!cpuBucket.Key.IsValid)
        {
          cpusToDelete.Add(cpuBucket.Key);
          continue;
        }

        IList<TKey> keysToDelete = new List<TKey>();
        foreach (var key in cpuBucket.Value)
        {
          // Keys that do not implement this interface are never pruned for validity.
          var libraryInformationObjectWithInvalidHandling = key.Key as ILibraryInformationObjectWithInvalidGettingCoreObject;
          if (libraryInformationObjectWithInvalidHandling != null)
          {
            if (!libraryInformationObjectWithInvalidHandling.IsValid())
            {
             
              keysToDelete.Add(key.Key);
            }
          }
        }
        keysToDelete.ForEach(t => cpuBucket.Value.Remove(t));
      }

      // remove cache elements which have been invalid
      cpusToDelete.ForEach(t => m_Cache.Remove(t));
    }

    /// <summary>
    /// Example: with groupID 3 and entries A (tag 3) and B (tag 5), this returns [A], or with
    /// delete removes A and returns an empty list; B is untouched either way.
    /// </summary>
    private IEnumerable<CacheElement> TraversForGroupId(int groupID, bool delete = false)
    {
      IList<CacheElement> result = new List<CacheElement>();
      IList<IFCpu> cpusToDelete = new List<IFCpu>();
      foreach (var cpuBucket in m_Cache)
      {
        //The CPu object is no longer valid in the case of changed failsafe system version
        if (!cpuBucket.Key.IsValid)
        {
          cpusToDelete.Add(cpuBucket.Key);
          continue;
        }
        IList<TKey> keysToDelete = new List<TKey>();
        foreach (var key in cpuBucket.Value)
        {
          var libraryInformationObjectWithInvalidHandling = key.Key as ILibraryInformationObjectWithInvalidGettingCoreObject;
          if (libraryInformationObjectWithInvalidHandling != null)
          {
            if (!libraryInformationObjectWithInvalidHandling.IsValid())
            {
             
              keysToDelete.Add(key.Key);
              // Skipping the rest keeps an invalid key out of the result and stops it from being
              // added to the delete list a second time.
              continue;
            }
          }

          CacheElement entry = key.Value;
          if (entry.MarkedToDelete && entry.Tag == groupID)
          {
            if (delete)
            {
              keysToDelete.Add(key.Key);
            }
            else
            {
              result.Add(entry);
            }
          }
        }

        keysToDelete.ForEach(t => cpuBucket.Value.Remove(t));
      }

      // remove cache elements which have been invalid
      cpusToDelete.ForEach(t => m_Cache.Remove(t));
      return result;
    }

    public void NotifyOnSafetySystemVersionChanged()
    {
      ClearAll();
    }
  }
}
