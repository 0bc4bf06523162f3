/*
 * Turns online and offline state changes of devices into callbacks for subscribers keyed by their
 * offline CPU. When a target goes online, its CPU is registered with one shared operation mode
 * event provider, online-state subscribers are notified and a failsafe info online object is
 * created; going offline reverses these steps. Online-state callbacks are stored per priority in a
 * sorted list and run in ascending priority order. Operation mode callbacks are stored per CPU and
 * run on each mode change the shared provider reports. Dispose unregisters every target still
 * tracked.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia.OnlineService.Factories;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
  internal sealed class OnlineEventProviderBl : EventProviderBlBase, IOnlineEventProviderBL, IChangedEventBL, IDisposable
  {
    /// <summary>
    /// One provider instance serves every target; m_OperationModeEventProviderMap only records
    /// which targets are registered with it.
    /// </summary>
    private readonly IOperationModeEventProvider m_OperationModeEventProvider;
    private readonly IFailsafeInfoOnlineObjectFactory m_FailsafeInfoOnlineObjectFactory;
    
    /// <summary>
    /// Operation mode callbacks per offline CPU. A CPU key exists only while it holds at least one
    /// callback.
    /// </summary>
    private readonly IDictionary<ICoreObject, IList<Action>> m_CallbackOperationModeDictionary;
    /// <summary>
    /// The outer key is the priority and the inner key is the offline CPU. Each callback set is a
    /// HashSet, so a callback is held at most once per priority and CPU. Inner entries can remain
    /// as empty sets after CleanupRepriorizedEvents.
    /// </summary>
    private readonly SortedList<OnlineEventPriority, IDictionary<ICoreObject, ICollection<Action<OnlineState, ICoreObject>>>> m_CallbackOnlineStateDictionariesSortedByPrio;
    /// <summary>
    /// Targets currently registered for mode changes. Each value is the shared provider, and the
    /// map's count decides when the handler is attached or detached.
    /// </summary>
    private readonly Dictionary<ICoreObject, IOperationModeEventProvider> m_OperationModeEventProviderMap;
    private bool m_IsDisposed;

    public OnlineEventProviderBl(
      IFailsafeObjectFactory failsafeObjectFactory,
      IOperationModeEventProvider operationModeEventProvider,
      IFailsafeInfoOnlineObjectFactory failsafeInfoOnlineObjectFactory)
      : base(failsafeObjectFactory)
    {
      this.m_OperationModeEventProvider = operationModeEventProvider;
      this.m_FailsafeInfoOnlineObjectFactory = failsafeInfoOnlineObjectFactory;
      this.m_CallbackOperationModeDictionary = (IDictionary<ICoreObject, IList<Action>>) new Dictionary<ICoreObject, IList<Action>>();
      this.m_CallbackOnlineStateDictionariesSortedByPrio = new SortedList<OnlineEventPriority, IDictionary<ICoreObject, ICollection<Action<OnlineState, ICoreObject>>>>();
      this.m_OperationModeEventProviderMap = new Dictionary<ICoreObject, IOperationModeEventProvider>();
      this.m_IsDisposed = false;
    }

    private void TryRegisterOperationModeEventProviderAndFireEvent(
      OnlineState onlineState,
      ICoreObject onlineTarget)
    {
      // A target that is already registered is ignored entirely, so a repeated Online report
      // neither registers it again nor notifies again.
      if (this.m_OperationModeEventProviderMap.ContainsKey(onlineTarget))
        return;
      this.m_OperationModeEventProvider.RegisterOperationModeChangedEvent(((IAbstractFailsafeObjectFactory<ICoreObject>) this.m_FailsafeObjectFactory).Create<IUnspecificOnlineCpu>(onlineTarget));
      // The same provider instance is shared by all targets, so this handler is attached only for
      // the first registered target and runs once per mode change.
      if (this.m_OperationModeEventProviderMap.Count == 0)
        this.m_OperationModeEventProvider.OpModePropertyChanged += new EventHandler<FailsafeOperationModeChangedEventArgs>(this.OnOpModePropertyChanged);
      this.m_OperationModeEventProviderMap.Add(onlineTarget, this.m_OperationModeEventProvider);
      // Subscribers are notified only for a newly registered target.
      this.FireOnlineStateChangedEvent(onlineState, onlineTarget);
    }

    private void TryUnRegisterOperationModeChangeEventAndFireEvent(
      OnlineState onlineState,
      ICoreObject onlineTarget)
    {
      // Offline for a target that was never registered is ignored, and no notification is sent.
      if (!this.m_OperationModeEventProviderMap.ContainsKey(onlineTarget))
        return;
      // Detaches the shared handler before unregistering the last target so no mode change arrives
      // for a target that is about to be removed.
      if (this.m_OperationModeEventProviderMap.Count == 1)
        this.m_OperationModeEventProviderMap[onlineTarget].OpModePropertyChanged -= new EventHandler<FailsafeOperationModeChangedEventArgs>(this.OnOpModePropertyChanged);
      // A new failsafe object is created for the target being unregistered.
      // OperationModeEventProvider looks CPUs up by dictionary key, so this relies on the
      // factory's objects for the same target comparing equal.
      this.m_OperationModeEventProviderMap[onlineTarget].UnRegisterOperationModeChangedEvent(((IAbstractFailsafeObjectFactory<ICoreObject>) this.m_FailsafeObjectFactory).Create<IUnspecificOnlineCpu>(onlineTarget));
      this.m_OperationModeEventProviderMap.Remove(onlineTarget);
      this.FireOnlineStateChangedEvent(onlineState, onlineTarget);
    }

    private void FireOnlineStateChangedEvent(OnlineState onlineState, ICoreObject onlineTarget)
    {
      IUnspecificOnlineCpu target;
      // A target that the factory cannot turn into an online CPU produces no notification.
      if (!((IAbstractFailsafeObjectFactory<ICoreObject>) this.m_FailsafeObjectFactory).TryCreate<IUnspecificOnlineCpu>(onlineTarget, out target))
        return;
      // Subscribers register with the offline CPU, so the online target is mapped to its offline
      // CPU to find their callbacks. The callbacks still receive the online target.
      ICoreObject offlineCoreObject = ((IFObject) target.Cpu).ExtractEncapsulatedCoreObject();
      foreach (Action<OnlineState, ICoreObject> action in this.GetActionsFor(offlineCoreObject))
        action(onlineState, onlineTarget);
    }

    private IEnumerable<Action<OnlineState, ICoreObject>> GetActionsFor(
      ICoreObject offlineCoreObject)
    {
      // Callbacks are copied into a new list before any of them runs, so a callback that
      // subscribes or unsubscribes does not change the set being invoked.
      IList<Action<OnlineState, ICoreObject>> actionList = (IList<Action<OnlineState, ICoreObject>>) new List<Action<OnlineState, ICoreObject>>();
      // Enumeration follows the sorted priority keys, so lower priority values run first. Within
      // one priority, HashSet order is unspecified.
      foreach (KeyValuePair<OnlineEventPriority, IDictionary<ICoreObject, ICollection<Action<OnlineState, ICoreObject>>>> keyValuePair in this.m_CallbackOnlineStateDictionariesSortedByPrio)
      {
        ICollection<Action<OnlineState, ICoreObject>> items;
        if (keyValuePair.Value.TryGetValue(offlineCoreObject, out items))
          EnumerableExtensions.AddRange<Action<OnlineState, ICoreObject>>(actionList, items);
      }
      return actionList;
    }

    private void OnOpModePropertyChanged(object sender, FailsafeOperationModeChangedEventArgs eventArgs)
    {
      // Mode events carry the online CPU, while callbacks are keyed by its offline CPU.
      ICoreObject key = ((IFObject) eventArgs.OnlineCpu.Cpu).ExtractEncapsulatedCoreObject();
      if (!this.m_CallbackOperationModeDictionary.ContainsKey(key))
        return;
      foreach (Action action in (IEnumerable<Action>) this.m_CallbackOperationModeDictionary[key])
        action();
    }

    public void SubscribeOperationModeChangedEvent(
      ICoreObject cpu,
      Action callback)
    {
      if (cpu == null)
        throw new ArgumentNullException(nameof (cpu));
      if (callback == null)
        throw new ArgumentNullException(nameof (callback));
      // Creates the CPU's list on first use. A callback that is already present is not added
      // twice, so repeated subscriptions still fire it only once.
      if (!this.m_CallbackOperationModeDictionary.ContainsKey(cpu))
        this.m_CallbackOperationModeDictionary.Add(cpu, (IList<Action>) new List<Action>());
      if (this.m_CallbackOperationModeDictionary[cpu].Contains(callback))
        return;
      this.m_CallbackOperationModeDictionary[cpu].Add(callback);
    }

    public void UnsubscribeOperationModeChangedEvent(
      ICoreObject cpu,
      Action callback)
    {
      if (cpu == null)
        throw new ArgumentNullException(nameof (cpu));
      if (callback == null)
        throw new ArgumentNullException(nameof (callback));
      // An unknown CPU or callback is a no-op. The CPU entry is dropped when its last callback is
      // removed.
      if (!this.m_CallbackOperationModeDictionary.ContainsKey(cpu) || !this.m_CallbackOperationModeDictionary[cpu].Contains(callback))
        return;
      this.m_CallbackOperationModeDictionary[cpu].Remove(callback);
      if (this.m_CallbackOperationModeDictionary[cpu].Count != 0)
        return;
      this.m_CallbackOperationModeDictionary.Remove(cpu);
    }

    public void SubscribeOnlineStateChangedEvent(
      ICoreObject cpu,
      Action<OnlineState, ICoreObject> callback,
      OnlineEventPriority priority)
    {
      if (cpu == null)
        throw new ArgumentNullException(nameof (cpu));
      if (callback == null)
        throw new ArgumentNullException(nameof (callback));
      // Removes the callback from the same CPU under every other priority first, so subscribing
      // again with a new priority moves the callback rather than running it twice.
      this.CleanupRepriorizedEvents(cpu, callback, priority);
      IDictionary<ICoreObject, ICollection<Action<OnlineState, ICoreObject>>> dictionary1;
      if (!this.m_CallbackOnlineStateDictionariesSortedByPrio.TryGetValue(priority, out dictionary1))
      {
        dictionary1 = (IDictionary<ICoreObject, ICollection<Action<OnlineState, ICoreObject>>>) new Dictionary<ICoreObject, ICollection<Action<OnlineState, ICoreObject>>>();
        this.m_CallbackOnlineStateDictionariesSortedByPrio.Add(priority, dictionary1);
      }
      ICollection<Action<OnlineState, ICoreObject>> actionCollection;
      if (!dictionary1.TryGetValue(cpu, out actionCollection))
      {
        actionCollection = (ICollection<Action<OnlineState, ICoreObject>>) new HashSet<Action<OnlineState, ICoreObject>>();
        dictionary1.Add(cpu, actionCollection);
      }
      // HashSet.Add ignores a callback that is already present at this priority.
      actionCollection.Add(callback);
    }

    private void CleanupRepriorizedEvents(
      ICoreObject cpu,
      Action<OnlineState, ICoreObject> callback,
      OnlineEventPriority priority)
    {
      foreach (KeyValuePair<OnlineEventPriority, IDictionary<ICoreObject, ICollection<Action<OnlineState, ICoreObject>>>> keyValuePair in this.m_CallbackOnlineStateDictionariesSortedByPrio)
      {
        ICollection<Action<OnlineState, ICoreObject>> items;
        // Removal leaves the CPU entry in place even when its set becomes empty; empty sets
        // contribute nothing in GetActionsFor.
        if (keyValuePair.Value.TryGetValue(cpu, out items) && items.Contains(callback) && priority != keyValuePair.Key)
          items.Remove(callback);
      }
    }

    public void UnsubscribeOnlineStateChangedEvent(
      ICoreObject cpu,
      Action<OnlineState, ICoreObject> callback)
    {
      if (cpu == null)
        throw new ArgumentNullException(nameof (cpu));
      if (callback == null)
        throw new ArgumentNullException(nameof (callback));
      foreach (KeyValuePair<OnlineEventPriority, IDictionary<ICoreObject, ICollection<Action<OnlineState, ICoreObject>>>> keyValuePair in this.m_CallbackOnlineStateDictionariesSortedByPrio)
      {
        IDictionary<ICoreObject, ICollection<Action<OnlineState, ICoreObject>>> dictionary = keyValuePair.Value;
        ICollection<Action<OnlineState, ICoreObject>> items;
        // Removes the callback under every priority and drops a CPU entry once its set is empty.
        // Empty priority dictionaries stay in the sorted list.
        if (dictionary.TryGetValue(cpu, out items) && items.Remove(callback) && items.Count == 0)
          dictionary.Remove(cpu);
      }
    }

    private void OnDispose()
    {
      // Repeated calls return here, so unregistration runs only once.
      if (this.m_IsDisposed)
        return;
      // Unregisters each remaining target from the shared provider without firing Offline
      // notifications. The handler removal below has no effect if the handler was never attached.
      foreach (KeyValuePair<ICoreObject, IOperationModeEventProvider> keyValuePair in this.m_OperationModeEventProviderMap)
        keyValuePair.Value.UnRegisterOperationModeChangedEvent(((IAbstractFailsafeObjectFactory<ICoreObject>) this.m_FailsafeObjectFactory).Create<IUnspecificOnlineCpu>(keyValuePair.Key));
      this.m_OperationModeEventProvider.OpModePropertyChanged -= new EventHandler<FailsafeOperationModeChangedEventArgs>(this.OnOpModePropertyChanged);
      this.m_OperationModeEventProviderMap.Clear();
      this.m_IsDisposed = true;
    }

    public void Dispose()
    {
      this.OnDispose();
      GC.SuppressFinalize((object) this);
    }

    protected override bool OnSpecificResponsiblity(ICoreObject onlineTarget)
    {
      // Claims responsibility for every online target.
      return true;
    }

    public override void HandlePeOnlineStateChanged(OnlineState onlineState, ICoreObject onlineTarget)
    {
      // Online and Offline are checked separately; any other state fails both tests and does
      // nothing.
      if (onlineState == OnlineState.Online)
      {
        this.TryRegisterOperationModeEventProviderAndFireEvent(onlineState, onlineTarget);
        // Creating the info object is attempted on every Online report, even when the target was
        // already registered and no notification fired.
        this.m_FailsafeInfoOnlineObjectFactory.TryCreateFailsafeInfoOnlineObject(onlineTarget);
      }
      if (onlineState != OnlineState.Offline)
        return;
      this.TryUnRegisterOperationModeChangeEventAndFireEvent(onlineState, onlineTarget);
      // Deletion is attempted on every Offline report, even for a target that was never
      // registered.
      this.m_FailsafeInfoOnlineObjectFactory.TryDeleteFailsafeInfoOnlineObject(onlineTarget);
    }
  }
}
