/*
 * Collection model for text objects that, with hierarchy on, shows texts sharing a dactylogram as
 * one group-leader row whose identical texts can be expanded as a child collection beneath it. Add
 * and RemoveAt keep the group-leader selector's bookkeeping (leader per dactylogram,
 * identical-text ids per leader) in step with the rows. Manager events hooked up by ConnectToEvent
 * feed three handlers. New objects the selector rejects are batched and rechecked later on the
 * manager's synchronizer, and those passing every filter in filtersToCache are cached until a
 * change makes them match. When a project text view has focus, edits to a leader are copied to its
 * group; otherwise the changed row is removed and re-added to regroup it.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
  using Common.Base;
  using Common.Base.Collections;
  using Common.Services;
  using System;
  using System.Collections;
  using System.Collections.Generic;

  public class TextStaticCollectionModel : StaticCollectionModel
  {
    /// <summary>
    /// Objects that failed the member selector when created but passed every filter in
    /// filtersToCache. TextObjectChangedEvent adds them once they match, and deletion drops them.
    /// </summary>
    ArrayList notMatchesFilterObjects = new ArrayList();

    /// <summary>
    /// Every filter here must pass for an unmatched new object to be cached; when null, nothing is
    /// cached.
    /// </summary>
    IList filtersToCache;
    /// <summary>
    /// With a cap of 100, the 101st rejected object starts a second list and a second queued
    /// dispatch.
    /// </summary>
    const int maxTemporizeListLength = 100;
    /// <summary>
    /// Same list object as the last one enqueued, so objects added after enqueueing are still seen
    /// when that batch is processed.
    /// </summary>
    IList currentTemporizeList;
    /// <summary>
    /// Each list is enqueued together with exactly one BeginInvoke, so each dispatched call
    /// dequeues one list in arrival order.
    /// </summary>
    Queue queueTemporizeLists;
    /// <summary>
    /// Fetched lazily by IsFocusInProjectTextsEditor and kept once found.
    /// </summary>
    IGlobalFocusService iGlobalFocusService;

    /// <summary>
    /// Without filtersToCache, rejected new objects are never cached for later adding.
    /// </summary>
    public TextStaticCollectionModel(IHmiObjectCollectionAdapter adapter, IHmiObjectMemberSelector memberSelector)
      : base (adapter, memberSelector)
    {
    }

    public TextStaticCollectionModel(IHmiObjects manager, IHmiObjectMemberSelector memberSelector)
      : base (manager, memberSelector)
    {
    }

    public TextStaticCollectionModel(IHmiObjectCollectionAdapter adapter, IHmiObjectMemberSelector memberSelector, IList filtersToCache)
      : base(adapter, memberSelector)
    {
      this.filtersToCache = filtersToCache;
    }

    public TextStaticCollectionModel(IHmiObjects manager, IHmiObjectMemberSelector memberSelector, IList filtersToCache)
      : base (manager, memberSelector)
    {
      this.filtersToCache = filtersToCache;
    }

    /// <summary>
    /// The base subscription runs first; the text handlers attach only when the manager exposes
    /// IHmiObjectManagerEvents, and other event names add nothing here.
    /// </summary>
    public override void ConnectToEvent(string eventName)
    {
      base.ConnectToEvent(eventName);

      IHmiObjectManagerEvents managerEvents = Manager as IHmiObjectManagerEvents;

      if (managerEvents != null)
      {
        if (eventName == "ObjectDeleted")
        {
          managerEvents.ObjectDeletedEvent += new HmiObjectEventHandler(TextHandleObjectDeleted);
        }
        else if (eventName == "ObjectCreated")
        {
          managerEvents.ObjectCreatedEvent += new HmiObjectEventHandler(TextHandleObjectCreated);
        }
        else if (eventName == "ObjectChanged")
        {
          managerEvents.ObjectChangedEvent += new ObjectChangedEventHandler(TextObjectChangedEvent);
        }
      }
    }

    /// <summary>
    /// Unsubscribing with a new delegate works because delegates compare equal by target and
    /// method, so this detaches the handler ConnectToEvent attached.
    /// </summary>
    public override void DisconnectFromEvent(string eventName)
    {
      base.DisconnectFromEvent(eventName);

      IHmiObjectManagerEvents managerEvents = Manager as IHmiObjectManagerEvents;

      if (managerEvents != null)
      {
        if (eventName == "ObjectDeleted")
        {
          managerEvents.ObjectDeletedEvent -= new HmiObjectEventHandler(TextHandleObjectDeleted);
        }
        else if (eventName == "ObjectCreated")
        {
          managerEvents.ObjectCreatedEvent -= new HmiObjectEventHandler(TextHandleObjectCreated);
        }
        else if (eventName == "ObjectChanged")
        {
          managerEvents.ObjectChangedEvent -= new ObjectChangedEventHandler(TextObjectChangedEvent);
        }
      }
    }

    /// <summary>
    /// With hierarchy and a group-leader selector, only the first text of a dactylogram gets a
    /// top-level row and becomes leader. Later texts are registered under that leader and put into
    /// its open child collection, or cause the leader row to be refreshed. -1 is returned whenever
    /// no top-level row was added, including for non-text objects.
    /// </summary>
    public override int Add(object o)
    {
      if (adapter.UseHierarchy)
      {
        IGroupLeaderMemberSelector grMSel = MemberSelector as IGroupLeaderMemberSelector;

        if (grMSel != null)
        {
          IBaseText text = o as IBaseText;

          if (text != null)
          {
            text.Dactylogram.Reset();

            Guid guid = grMSel.GetGroupLeader(text.Dactylogram);

            // An empty guid means the dactylogram has no leader yet, so this text becomes the
            // leader and is added as a normal row.
            if (guid == Guid.Empty)
            {
              grMSel.AddGroupLeader(text.Dactylogram, text.Id);

              return base.Add(o);
            }
            else
            {
              IHmiObject co = this.Manager.GetHmiObject(guid);

              int coIndex = IndexOf(co);

              Position pos = members.GetPosition(coIndex);

              // The text is registered only when the leader is a top-level row (no Collection at
              // its position). Otherwise it is neither registered nor added.
              if (coIndex != -1 && pos != null && pos.Collection == null)
              {
                grMSel.AddIdenticalTexts(guid, text.Id, true);

                // The position right after the leader holds its child collection when the row is
                // expanded, so the new text is shown there directly.
                Position posNext = members.GetPosition(coIndex + 1);

                if (posNext != null && posNext.Collection != null)
                {
                  posNext.Collection.Add(o);
                }
                else
                {
                  int identicalTextsCount = GetIdenticalTextsCount(co as IBaseText);

                  // For counts of 0 or 1 the leader row gets OnHierarchyChanged, e.g. count 1
                  // after its first identical text is registered; bigger groups leave the row as
                  // it was.
                  if (identicalTextsCount == 0 || identicalTextsCount == 1)
                  {
                    OnHierarchyChanged(co, coIndex);
                  }
                }
              }
            }
          }
        }
      }
      else
      {
        return base.Add(o);
      }

      return -1;
    }

    /// <summary>
    /// With hierarchy on, the leader bookkeeping is updated before the row goes. A removed leader
    /// hands leadership to its first identical text, which takes its place. A removed non-leader is
    /// unregistered from its leader. Any leader left with no identical texts has its row refreshed.
    /// </summary>
    public override void RemoveAt(int index)
    {		
      if (index > -1 && adapter.UseHierarchy)
      {
        IGroupLeaderMemberSelector grMSel = MemberSelector as IGroupLeaderMemberSelector;

        if (grMSel != null)
        {
          object text = this[index];

          IBaseText baseText = text as IBaseText;

          if (baseText != null)
          {
            Guid sourceGuid = Guid.Empty;

            if (grMSel.ContainsID(baseText.Id))
            {
              if (grMSel.IsGroupLeader(baseText.Id)) 
              {
                // An expanded group's child collection is removed first, before rows are moved
                // around.
                if (HasChildCollection(text as IHmiObject))
                {
                  RemoveCollection(text as IHmiBaseInfo);
                }

                // addToCache false builds the group without writing ids back into the selector.
                IHmiObjectCollection icoll = GetIdenticalTextsCollection(baseText, false);

                if (icoll != null && icoll.Count > 0)
                {
                  IBaseText ibs = icoll[0] as IBaseText;

                  if (ibs != null)
                  {
                    grMSel.ChangeGroupLeader(baseText.Id, ibs.Id);

                    int firstChildIndex = IndexOf(ibs);

                    if (firstChildIndex > -1)
                    {
                      // Example: leader at 3, first identical text at 7. The text is taken out of
                      // 7 and inserted at 4, and base.RemoveAt(3) below shifts it to 3, into the
                      // leader's old slot.
                      if (firstChildIndex > index)
                      {
                        base.RemoveAt(firstChildIndex);
                        base.Insert(index + 1, ibs);

                        sourceGuid = ibs.Id;
                      }
                    }
                    else
                    {
                      // A new leader with no row here is appended through base.Add, skipping this
                      // class's grouping. sourceGuid stays empty, so no refresh follows.
                      base.Add(ibs);
                    }
                  }
                }
                else
                {
                  // With no identical texts left, the group ends with its leader.
                  grMSel.RemoveGroupLeader(baseText.Id);
                }
              }
              else
              {
                // The leader must be read before RemoveIdenticalText, because that call removes
                // the link to it.
                sourceGuid = grMSel.GetGroupLeader(baseText.Id);

                grMSel.RemoveIdenticalText(baseText.Id);
              }
            }

            // sourceGuid is either the moved new leader or the leader of a removed identical text.
            // Its row is refreshed only when it has no child collection and zero identical texts
            // remain.
            if (sourceGuid != Guid.Empty)
            {
              IHmiObject o = this.Manager.GetHmiObject(sourceGuid);

              if (o != null && !HasChildCollection(o) && GetIdenticalTextsCount(o as IBaseText) == 0)
              {
                int parentIndex = IndexOf(o);

                OnHierarchyChanged(o, parentIndex);
              }
            }
          }
        }
      }

      // Runs on every path, so the row at index is removed even when the bookkeeping was skipped.
      base.RemoveAt(index);
    }

    /// <summary>
    /// Only objects the selector rejects are batched here, for a later recheck against the selector
    /// and filtersToCache.
    /// </summary>
    void TextHandleObjectCreated(object sender, HmiObjectEventArgs args)
    {
      if (MemberSelector != null && !MemberSelector.MatchesFilter(args.Object.BaseHmiObject))
      {
        if (queueTemporizeLists == null)
        {
          queueTemporizeLists = new Queue();
        }

        // A new list is started when there is none yet or when the current one holds 100 objects.
        if (currentTemporizeList == null || currentTemporizeList.Count >= maxTemporizeListLength)
        {
          currentTemporizeList = new ArrayList();
        }

        currentTemporizeList.Add(args.Object);

        // A count of 1 marks a fresh or just-cleared list, so it is enqueued and one asynchronous
        // pass is scheduled. Later objects join the same list without another dispatch. A
        // processed list is cleared, so its next object brings the count back to 1 and queues it
        // again.
        if (currentTemporizeList.Count == 1)
        {
          queueTemporizeLists.Enqueue(currentTemporizeList);
          (Manager as HmiObjectManager).Synchronizer.BeginInvoke(new TemporizeAllToCollectionDelegate(TemporizeAllToCollectionMethod), new object[0]); 
        }
      }
    }

    private delegate void TemporizeAllToCollectionDelegate();

    /// <summary>
    /// Runs through the synchronizer and takes the oldest batch. Each object is rechecked because
    /// it may match the selector by now. Matching objects go through Add, and the rest are cached
    /// only if they pass all of filtersToCache. The list is then cleared so it can be reused as
    /// currentTemporizeList.
    /// </summary>
    void TemporizeAllToCollectionMethod()
    {
      IList tempList = queueTemporizeLists.Dequeue() as IList;

      if (tempList != null && MemberSelector != null)
      {
        foreach (object o in tempList)
        {
          IHmiObject hmiObject = o as IHmiObject;

          if (hmiObject != null)
          {
            if (!MemberSelector.MatchesFilter(hmiObject.BaseHmiObject))
            {
              if (filtersToCache != null)
              {
                bool matchesAll = true;

                // Entries that are null or not IMemberSelectorFilter count as passed; the first
                // failing filter stops the check.
                for (int i = 0; i < filtersToCache.Count; i++)
                {
                  IMemberSelectorFilter filter = filtersToCache[i] as IMemberSelectorFilter;

                  if (filter != null && !filter.MatchesFilter(hmiObject.BaseHmiObject))
                  {
                    matchesAll = false;
                    break;
                  }
                }

                if (matchesAll)
                {
                  notMatchesFilterObjects.Add(hmiObject);
                }
              }
            }
            else
            {
              Add(o != null? o : hmiObject.Handle);
            }
          }
        }
      }

      tempList.Clear();
    }    

    /// <summary>
    /// The deleted object is dropped from the cache and from the first queued batch holding it.
    /// With hierarchy on, an object without a row here (such as an identical text under a leader)
    /// is unregistered, and its leader's row is refreshed when the group becomes empty.
    /// </summary>
    void TextHandleObjectDeleted(object sender, HmiObjectEventArgs args)
    {
      if (notMatchesFilterObjects.Contains(args.Object))
      {
        notMatchesFilterObjects.Remove(args.Object);
      }
      if (queueTemporizeLists != null)
      {
        // ToArray gives a snapshot of the queue, but the lists in it are the queued ones, so
        // Remove changes the batch that is still waiting.
        object[] tempListArr = queueTemporizeLists.ToArray();

        if (tempListArr != null)
        {
          foreach (object o in tempListArr)
          {
            IList itemsList = o as IList;

            if (itemsList != null && itemsList.Contains(args.Object))
            {
              itemsList.Remove(args.Object);
              break;
            }
          }
        }
      }
      if (adapter.UseHierarchy)
      {
        if (IndexOf(args.Object != null ? args.Object : args.Handle) == -1)
        {
          IGroupLeaderMemberSelector grMSel = MemberSelector as IGroupLeaderMemberSelector;

          if (grMSel != null)
          {
            IBaseText text = args.Object as IBaseText;

            if (text != null)
            {
              if (grMSel.ContainsID(text.Id))
              {
                grMSel.RemoveIdenticalText(text.Id);
              }

              // The leader is looked up by dactylogram rather than by the deleted id, so the
              // lookup still works after that id was unregistered above.
              Guid guid = grMSel.GetGroupLeader(text.Dactylogram);

              if (Guid.Empty != guid)
              {
                IHmiObject coll = Manager.GetHmiObject(guid);

                if (coll != null && !HasChildCollection(coll) && GetIdenticalTextsCount(coll as IBaseText) == 0)
                {
                  int collIndex = IndexOf(coll);

                  OnHierarchyChanged(coll, collIndex);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// True only when the focused provider's runtime type name equals one of the two view names
    /// exactly. It is false when there is no focus service.
    /// </summary>
    private bool IsFocusInProjectTextsEditor
    {
      get
      {
        if (iGlobalFocusService == null)
        {
          iGlobalFocusService = Manager.Context.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
        }

        string focusServiceProvider = null;

        if (iGlobalFocusService != null)
        {
          focusServiceProvider = iGlobalFocusService.FocusServiceProvider.GetType().ToString();
        }

        return focusServiceProvider == "Siemens.Welrator.Hmi.Utah.Text.TextView" || focusServiceProvider == "Siemens.Welrator.Hmi.Utah.Text.UITextView";
      }
    }

    /// <summary>
    /// A cached object that now matches the selector is added. Otherwise, with hierarchy on and a
    /// concrete GroupLeaderMemberSelector, a translation-status change or a filter-relevant
    /// property change of a text is handled. Selectors that only implement the interface skip this
    /// part.
    /// </summary>
    void TextObjectChangedEvent(object sender, ObjectChangedEventArgs args)
    {
      if (notMatchesFilterObjects.Contains(args.Object) && MemberSelector != null && MemberSelector.MatchesFilter(args.Object.BaseHmiObject))
      {
        notMatchesFilterObjects.Remove(args.Object);

        Add(args.Object != null ? args.Object : args.Handle);
      }
      else
      {
        if (adapter.UseHierarchy)
        {
          IBaseText text = args.Object as IBaseText;

          if (text != null)
          {
            GroupLeaderMemberSelector grMSel = MemberSelector as GroupLeaderMemberSelector;

            if (grMSel != null)
            {
              if (args.PropertyName == "TextTranslationStatus")
              {
                string affectedLanguage = (text as ITextTranslation).AffectedLanguage;
                TextTranslationStatus textTranslationStatus = (text as ITextTranslation).GetTextTranslationStatus(affectedLanguage);

                // The status is copied to every identical text only when the editor has focus and
                // the status differs from OldValue. addToCache true stores the group's ids in the
                // selector.
                if (IsFocusInProjectTextsEditor && !textTranslationStatus.Equals(args.OldValue))
                {
                  IHmiObjectCollection icoll = GetIdenticalTextsCollection(text, true);

                  if (icoll != null && icoll.Count > 0)
                  {
                    foreach (object o in icoll)
                    {
                      ITextTranslation t = o as ITextTranslation;

                      if (t != null)
                      {
                        t.SetTextTranslationStatus(affectedLanguage, textTranslationStatus);
                      }
                    }
                  }
                }
              }
              else if (grMSel.IsAffectedByChangeForFilter(args.PropertyName, true))
              {
                if (IsFocusInProjectTextsEditor)
                {
                  // The text's value for the changed property is compared with OldValue; when they
                  // are equal, nothing is propagated.
                  string oldObjectValue = text[args.PropertyName];

                  if (!oldObjectValue.Equals(args.OldValue))
                  {
                    IHmiObjectCollection icoll = GetIdenticalTextsCollection(text, true);

                    if (icoll != null && icoll.Count > 0)
                    {
                      // The property name is passed as the language key for the status, so here
                      // the changed property is treated as a language.
                      TextTranslationStatus ts = (text as ITextTranslation).GetTextTranslationStatus(args.PropertyName);

                      foreach (object o in icoll)
                      {
                        IBaseText t = o as IBaseText;

                        if (t != null)
                        {
                          // Each identical text with a different value gets the leader's value.
                          // While the status is Open, each such copy increments the leader's
                          // TranslatedChildTextCount.
                          if (oldObjectValue != t[args.PropertyName])
                          {
                            t[args.PropertyName] = oldObjectValue;

                            if (ts == TextTranslationStatus.Open) { (text as ITextTranslation).TranslatedChildTextCount++; }
                          }

                          // The identical text's status for that property is set to the leader's
                          // only when it differs.
                          if ((t as ITextTranslation).GetTextTranslationStatus(args.PropertyName) != ts)
                          {
                            (t as ITextTranslation).SetTextTranslationStatus(args.PropertyName, ts);
                          }
                        }
                      }
                    }
                  }
                }
                else
                {
                  // Outside the editor the change may move the text to another group, so it is
                  // removed and re-added to pass through RemoveAt's and Add's leader logic.
                  int index = IndexOf(args.Object);

                  if (index > -1)
                  {
                    RemoveAt(index);

                    Add(args.Object);
                  }
                  else
                  {
                    // With no top-level row, the text may sit under its leader. Expanding that
                    // leader first lets IndexOf find it among the child rows.
                    if (grMSel.ContainsID(text.Id))
                    {
                      Guid guid = grMSel.GetGroupLeader(text.Dactylogram);

                      if (Guid.Empty != guid)
                      {
                        ExpandRow(Manager.GetHmiObject(guid));

                        index = IndexOf(args.Object);

                        if (index > -1)
                        {
                          RemoveAt(index);

                          Add(args.Object);
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Walks the top-level rows from position 0. Each row with identical texts gets its child
    /// collection inserted right after it (built with caching), and the walk jumps past those
    /// children. The walk stops at the end, at a child-collection position, or at a row that is not
    /// a text.
    /// </summary>
    public override void ExpandAllRows()
    {
      Position pos = members.GetPosition(0);

      while (pos != null)
      {
        if (pos.ElementIndex >= members.Count || pos.Collection != null)
        {
          break;
        }

        object o = members.GetMember(pos);

        IBaseText baseText = GetHmiObject(o) as IBaseText;

        if (baseText == null)
        {
          break;
        }

        if (GetIdenticalTextsCount(baseText) > 0)
        {
          int childrenPos = pos.ElementIndex + 1;

          Position p = members.GetPosition(childrenPos);

          if (p == null)
          {
            break;
          }

          // Step of 1 when no collection can be built, so the walk still moves forward.
          int numChildren = 1;

          IHmiObjectCollection icoll = p.Collection;

          if (icoll == null)
          {
            icoll = GetIdenticalTextsCollection(baseText, true);

            if (icoll != null)
            {
              members.Insert(p, icoll);
              numChildren = icoll.Count;
              OnObjectsAdded(childrenPos, icoll, numChildren);
            }
          }
          else
          {
            numChildren = icoll.Count;
          }
          
          // Example: leader at element 2 with 3 identical texts, so childrenPos is 3 and the next
          // position read is 3 + 3 = 6.
          pos = members.GetPosition(childrenPos + numChildren);
        }
        else
        {
          pos = members.IncrementPosition(pos);
        }
      }
    }
    
    /// <summary>
    /// Returns the number of child rows removed, taken from a freshly built group (without
    /// caching). It is 0 when hierarchy is off, the object is not IHmiBaseInfo, or it is not a
    /// leader.
    /// </summary>
    public override int CollapseRow(IHmiObject o)
    {
      int ret = 0;

      if (adapter != null && adapter.UseHierarchy)
      {
        IHmiBaseInfo o2 = o as IHmiBaseInfo;

        if (o2 != null)
        {
          IHmiObjectCollection icoll = GetIdenticalTextsCollection(o.BaseHmiObject as IBaseText, false);

          if (icoll != null)
          {
            ret = icoll.Count;

            RemoveCollection(o2);
          }
        }
      }

      return ret;
    }

    /// <summary>
    /// An already expanded row returns 0 without change. Otherwise the group is built with caching
    /// and added only when non-empty, and its size is returned.
    /// </summary>
    public override int ExpandRow(IHmiObject o)
    {
      int ret = 0;

      if (!HasChildCollection(o) && adapter != null && adapter.UseHierarchy)
      {
        IHmiBaseInfo o2 = o as IHmiBaseInfo;

        if (o2 != null)
        {
          IHmiObjectCollection icoll = GetIdenticalTextsCollection(o.BaseHmiObject as IBaseText, true);

          if (icoll != null)
          {
            ret = icoll.Count;

            if (ret > 0)
            {
              AddCollection(o2, icoll);
            }
          }
        }
      }

      return ret;
    }

    /// <summary>
    /// Returns null unless hierarchy is on and the text is a group leader. Cached ids give a
    /// collection filled directly through a blank selector. Otherwise a query collection uses
    /// filters that exclude the leader's own id. With addToCache, all matching ids are loaded once
    /// and stored in the selector, so the next call takes the cached path.
    /// </summary>
    public IHmiObjectCollection GetIdenticalTextsCollection(IBaseText baseText, bool addToCache)
    {
      if (adapter.UseHierarchy)
      {
        IGroupLeaderMemberSelector grMSel = MemberSelector as IGroupLeaderMemberSelector;

        if (grMSel != null && baseText != null && grMSel.IsGroupLeader(baseText.Id))
        {
          IHmiObjectCollection icoll = null;

          IList<Guid> identicalTexts = grMSel.GetIdenticalTextsGUIDs(baseText.Id);

          if (identicalTexts != null)
          {
            MemberSelector memberSel = new BlankMemberSelector();

            icoll = new HmiObjectCollection2(new StaticCollectionModel(new HmiObjectCollectionAdapter((IHmiObjectManagerDataAccess)Manager, null, memberSel), memberSel), false);

            foreach (Guid guid in identicalTexts)
            {
              icoll.Add(guid);
            }
          }
          else
          {
            // When the manager is not an ITextManager, icoll stays null and null is returned.
            ITextManager iTextManager = Manager as ITextManager;

            if (iTextManager != null)
            {
              TextMemberSelector memberSel = new TextMemberSelector(iTextManager.LanguageManager.GetLanguages(),
                new IMemberSelectorFilter[] { new ExcludeFilter(true, true, true), new NonHiddenTextObjectFilter(), new NotFilter(new IdFilter(baseText.Id)), new IdenticalTextsFilter(baseText) }, null);

              icoll = new HmiObjectCollection2(new StaticCollectionModel(new HmiObjectCollectionAdapter((IHmiObjectManagerDataAccess)Manager, null, memberSel), memberSel), false);

              if (addToCache)
              {
                IHmiObjectManagerDataAccess idataAccess = Manager as IHmiObjectManagerDataAccess;

                if (idataAccess != null)
                {
                  IList coll = idataAccess.LoadIds(0, 0, memberSel, false);

                  IList<Guid> allIdenticalTextsGuids = new List<Guid>(coll.Count);

                  // Only Guid entries of the loaded list are kept as identical-text ids.
                  foreach (object o in coll)
                  {
                    if (o is Guid)
                    {
                      allIdenticalTextsGuids.Add((Guid)o);
                    }
                  }

                  grMSel.AddIdenticalTexts(baseText.Id, allIdenticalTextsGuids, true);
                }
              }
            }
          }

          return icoll;
        }
      }

      return null;
    }

    /// <summary>
    /// Returns 0 for non-leaders or with hierarchy off. A selector count of -1 means nothing is
    /// cached, so the count is taken from the data store with the same filters
    /// GetIdenticalTextsCollection uses, and the result is not cached.
    /// </summary>
    public int GetIdenticalTextsCount(IBaseText baseText)
    {
      if (adapter.UseHierarchy)
      {
        IGroupLeaderMemberSelector grMSel = MemberSelector as IGroupLeaderMemberSelector;

        if (grMSel != null && baseText != null && grMSel.IsGroupLeader(baseText.Id))
        {
          int result = grMSel.GetIdenticalTextsCount(baseText.Id);

          if (result == -1)
          {
            ITextManager iTextManager = Manager as ITextManager;

            IHmiObjectManagerDataAccess idataAccess = Manager as IHmiObjectManagerDataAccess;

            TextMemberSelector memberSel = new TextMemberSelector(iTextManager.LanguageManager.GetLanguages(),
                 new IMemberSelectorFilter[] { new ExcludeFilter(true, true, true), new NonHiddenTextObjectFilter(), new NotFilter(new IdFilter(baseText.Id)), new IdenticalTextsFilter(baseText) }, null);

            result = idataAccess.GetObjectCount(memberSel);
          }

          return result;
        }
      }

      return 0;
    }
  }
}
