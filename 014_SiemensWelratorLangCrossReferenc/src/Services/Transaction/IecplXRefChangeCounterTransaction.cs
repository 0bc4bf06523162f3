using System.Collections.Concurrent;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.CrossReference.Services.Transaction
{
    /// <summary>
    /// Collects per-object change deltas and applies them to the XRefChangeCounter attribute of
    /// each object's block source data on commit.
    /// </summary>
    internal class IecplXRefChangeCounterTransaction
    {
        public const string XRefChangeCounterAttributeSet = nameof(IGeneralBlockSourceData);
        public const string XRefChangeCounterAttributeName = nameof(IGeneralBlockSourceData.XRefChangeCounter);

        protected ConcurrentDictionary<ICoreObject, int> m_ChangeCounterMapping = new ConcurrentDictionary<ICoreObject, int>();

        public void IncrementChangeCounter(ICoreObject coreObject)
        {
            // The first increment stores 1, and later ones add 1. Three calls for one object
            // therefore give a delta of 3.
            m_ChangeCounterMapping.AddOrUpdate(coreObject, 1, (coreObj, count) => count + 1);
        }

        public void Commit()
        {
            // The lock serializes commits against each other. Increments do not take this lock, so
            // one that lands during enumeration is written by this commit or kept for the next.
            lock (m_ChangeCounterMapping)
            {
                if (m_ChangeCounterMapping.Count == 0)
                {
                    return;
                }

                try
                {
                    foreach (var coreObject in m_ChangeCounterMapping.Keys)
                    {
                        int delta;
                        if (m_ChangeCounterMapping.TryRemove(coreObject, out delta))
                        {
                            IncrementXRefChangeCounter(coreObject, delta);
                        }
                    }
                }
                catch
                {
                    // The map is cleared if writing a counter throws, so deltas are never
                    // applied twice by a later commit. The remaining deltas of a failed commit are
                    // lost.
                    m_ChangeCounterMapping.Clear();
                    throw;
                }
            }
        }

        protected static void IncrementXRefChangeCounter(ICoreObject coreObject, int delta)
        {
            // deleting && deleted block do not consider any more
            if (coreObject.IsDeleted || coreObject.IsDeleting)
            {
                return;
            }

            var dbData = GetGeneralBlockSourceDataAttributeSet(coreObject);
            var currentCounter = dbData.XRefChangeCounter;
            // The delta is added to the stored value. A counter of 7 with a delta of 3 becomes 10.
            dbData.XRefChangeCounter = currentCounter + delta;
        }

        protected static IGeneralBlockSourceData GetGeneralBlockSourceDataAttributeSet(ICoreObject coreObject)
        {
            return (IGeneralBlockSourceData)coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData));
        }
    }
}
