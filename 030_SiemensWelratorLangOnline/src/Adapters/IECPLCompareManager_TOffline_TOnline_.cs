/*
 * Writes online compare states onto the IOnlineObjectData attribute sets of online objects.
 * Delegates given at construction map offline and online items to core objects. The full and quick
 * updates differ only in which compare manager method computes the results, Compare or
 * ShortenedCompare. Before comparing, pairs are dropped if a core object is null, being deleted or
 * deleted, or if the online object lacks the data set; the results are then written back by
 * position.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Online.Adapters;

internal partial class IECPLCompareManager<TOffline, TOnline> : IIECPLCompareManager<TOffline, TOnline>
{
    private readonly IIECPLOptimizedCompareManager m_CompareManager;
    private readonly Func<TOffline, ICoreObject> m_GetOfflineCoreObject;
    private readonly Func<TOnline, ICoreObject> m_GetOnlineCoreObject;
    
    /// <summary>
    /// This matches the signatures of both Compare and ShortenedCompare, so either can be passed as
    /// a method group.
    /// </summary>
    private delegate IReadOnlyList<IIECPLCompareResult> CompareStyle(
        ICoreObject onlineTarget,
        ICoreObject offlineTarget,
        IReadOnlyList<Tuple<ICoreObject, ICoreObject>> objectList);

    public IECPLCompareManager
    (
        IIECPLOptimizedCompareManager compareManager,
        Func<TOffline, ICoreObject> getOfflineCoreObject,
        Func<TOnline, ICoreObject> getOnlineCoreObject
    )
    {
        m_CompareManager = compareManager ?? throw new ArgumentNullException(nameof(compareManager));
        m_GetOfflineCoreObject = getOfflineCoreObject ?? throw new ArgumentNullException(nameof(getOfflineCoreObject));
        m_GetOnlineCoreObject = getOnlineCoreObject ?? throw new ArgumentNullException(nameof(getOnlineCoreObject));
    }

    public void SetOnlyOnlineCompareState(TOnline onlineObject)
    {
        var coreObj = m_GetOnlineCoreObject(onlineObject);
        if (IsStaleCoreObject(coreObj))
        {
            return;
        }
        // When the online object has no IOnlineObjectData set, nothing is written.
        var onlineDataSet = (IOnlineObjectData)coreObj.GetAttributeSet(typeof(IOnlineObjectData), false);
        if (onlineDataSet != null)
        {
            onlineDataSet.OwnCompareState = OnlineCompareState.OnlyOnline;
        }
    }

    /// <summary>
    /// Sets the compare states of the pairs from a full compare.
    /// </summary>
    public void UpdateOnlineCompareStates(IReadOnlyCollection<Tuple<TOnline, TOffline>> objectTuples)
    {
        UpdateOnlineCompareStates(objectTuples, m_CompareManager.Compare);
    }

    /// <summary>
    /// Sets the compare states of the pairs from the shortened compare.
    /// </summary>
    public void QuickUpdateOnlineCompareStates(IReadOnlyCollection<Tuple<TOnline, TOffline>> objectTuples)
    {
        UpdateOnlineCompareStates(objectTuples, m_CompareManager.ShortenedCompare);
    }

    private static bool IsStaleCoreObject(ICoreObject coreObj)
    {
        return coreObj == null || coreObj.IsDeleting || coreObj.IsDeleted;
    }

    private void UpdateOnlineCompareStates(IReadOnlyCollection<System.Tuple<TOnline, TOffline>> objectTuples, CompareStyle compare)
    {
        // An empty input returns at once. A non-empty input whose pairs are all dropped also skips
        // the compare, at the count check below.
        if (objectTuples.Count == 0)
        {
            return;
        }

        // Data sets and compare pairs are added together, so index i in one list matches index i
        // in the other.
        var compareTuples = new List<Tuple<ICoreObject, ICoreObject>>(objectTuples.Count);
        var onlineDataSetItems = new List<IOnlineObjectData>(objectTuples.Count);
        foreach (var tuple in objectTuples)
        {
            var onlineCoreObject = m_GetOnlineCoreObject(tuple.Item1);
            var offlineCoreObject = m_GetOfflineCoreObject(tuple.Item2);
            
            if (IsStaleCoreObject(onlineCoreObject) || IsStaleCoreObject(offlineCoreObject))
            {
                continue;
            }
            var onlineDataSetItem = (IOnlineObjectData)onlineCoreObject.GetAttributeSet(typeof(IOnlineObjectData), false);
            if (onlineDataSetItem != null)
            {
                onlineDataSetItems.Add(onlineDataSetItem);
                compareTuples.Add(Tuple.Create(onlineCoreObject, offlineCoreObject));
            }
        }

        if (compareTuples.Count != 0)
        {
            // The targets come from the first kept pair, so all pairs are expected to belong to
            // the same online and offline targets.
            ICoreObject onlineTarget = compareTuples[0].Item1.GetTarget();
            ICoreObject offlineTarget = compareTuples[0].Item2.GetTarget();

            var compareResults = compare(onlineTarget, offlineTarget, compareTuples);
            // Results are assigned by index, so the compare must return at least one result per
            // pair, in the order the pairs were given. For example, with pairs A and B, the first
            // result goes to A's data set and the second to B's.
            for (int i = 0; i < onlineDataSetItems.Count; i++)
            {
                onlineDataSetItems[i].OwnCompareState = compareResults[i].OnlineCompareState;
            }
        }
    }
}
