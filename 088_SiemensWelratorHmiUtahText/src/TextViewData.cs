/*
 * Supplies the grid data for a text view: it builds a TextObjectAttribute for every cell, reports
 * the hierarchy level and background colour for grouped display, and gives the collection extra
 * parent objects to load with each page. The constructor stores the text manager, grid and
 * grouping flag, and hooks OnAssociateCollectionPageData into the collection when the collection
 * supports associated data. It also subscribes to the StartEdit and EndEdit events so the grid
 * does not rebuild cells while an edit runs, and Dispose removes those subscriptions. Parent
 * loading gathers the distinct parent ids for each type and batch loads each type through the
 * manager host, caching per parent type whether loading is needed.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Device;

using MappingType = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies.HmiObjectColumn.UsageContext;


namespace Siemens.Welrator.Hmi.Utah.Text
{
    #region class TextViewData
    public class TextViewData : HmiObjectViewDataExt
    {
        #region construction/initialization

        public TextViewData(IHmiObjectCollection coll, HmiObjectColumn[] columns, ITextManager textmanager, IGrid body, bool grouping)
            : base(coll, columns)
        {
            this.textmanager = textmanager;
            this.associatedGrid = body;
            this.grouping = grouping;


            // Associated-data support is optional; a collection without this interface gets no
            // parent objects loaded with its pages.
            IHmiObjectCollectionAssociateData associateDataAdapter = coll as IHmiObjectCollectionAssociateData;

            if (associateDataAdapter != null)
            {

                associateDataAdapter.AssociateDataDelegate =
                    new CollectionAssociateDataDelegate(this.OnAssociateCollectionPageData);
            }

            // Needs textmanager to be set first, because EventManager resolves the event service
            // through textmanager.Context on first use.
            AttachEditEvents();
        }
        #endregion


        #region property management

        /// <summary>
        /// Resolves the event manager lazily from the text manager's service context and caches it;
        /// a failed lookup leaves the field null, so the lookup runs again on the next access.
        /// </summary>
        private IEventManager EventManager
        {
            get
            {
                if (eventManager == null)
                {
                    eventManager = textmanager.Context.GetService(typeof(IEventManager)) as IEventManager;
                }

                return eventManager;
            }
        }
        #endregion


        #region attach/detach editevents
        private void AttachEditEvents()
        {
            this.EventManager["StartEdit"].Targets +=
                                                    new HmiObjectEventHandler(this.EventStartEdit);
            this.EventManager["EndEdit"].Targets +=
                                                    new HmiObjectEventHandler(this.EventEndEdit);
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates with the same target and
        /// method compare equal, so this undoes exactly what AttachEditEvents added.
        /// </summary>
        private void DetachEditEvents()
        {
            this.EventManager["StartEdit"].Targets -=
                                                    new HmiObjectEventHandler(this.EventStartEdit);
            this.EventManager["EndEdit"].Targets -=
                                                    new HmiObjectEventHandler(this.EventEndEdit);
        }


        private void EventStartEdit(object sender, HmiObjectEventArgs e)
        {
            // suppress rebuilding of grid cells
            associatedGrid.SuppressRebuild = true;
        }
        private void EventEndEdit(object sender, HmiObjectEventArgs e)
        {
            // activate rebuilfing of grid cells
            associatedGrid.SuppressRebuild = false;
        }

        #endregion


        #region implementation of template methods from HmiObjectViewDataExt

        /// <summary>
        /// Every cell attribute of this view is a TextObjectAttribute for the given object and
        /// member.
        /// </summary>
        public override ObjectAttribute ObjectAttributeFactory(object referredObject, string member)
        {
            return new TextObjectAttribute(referredObject, member);
        }
        #endregion


        #region overrides of HmiObjectViewData
        /// <summary>
        /// Detaches the EditEvents while disposing this object
        /// </summary>
        /// <param name="disposing">true if the function was called from dispose, otherwise false</param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribes before base disposal so the event manager no longer calls
            // EventStartEdit or EventEndEdit on this object.
            DetachEditEvents();

            base.Dispose(disposing);
        }

        /// <summary>
        /// With grouping on, group leaders are level 1 and all other texts are level 2; a row that
        /// is not a BaseText counts as a leader, because CheckObjectIsGroupLeader returns true for
        /// null.
        /// </summary>
        public override int GetHierarchyLevel(object rowIdent)
        {
            if (this.Grouping)
            {
                // "groupleader" : 1, 
                // others        : 2

                if (CheckObjectIsGroupLeader(ConvertToIHmiObject(rowIdent) as BaseText))
                    return 1;
                else
                    return 2;
            }
            else
            {
                return base.GetHierarchyLevel(rowIdent);
            }
        }
        /// <summary>
        /// Left empty, so a device type change causes no handling in this view.
        /// </summary>
        protected override void HandleDeviceTypeChanging(object sender, DeviceTypeChangeEventArgs args)
        {
        }
        #endregion


        #region property management
        /// <summary>
        /// Changing Grouping only affects later calls of GetHierarchyLevel and
        /// CheckForGroupLeaderAndGetBackground; nothing is rebuilt here.
        /// </summary>
        public bool Grouping
        {
            get
            {
                return grouping;
            }
            set
            {
                grouping = value;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Compares the filters by their string form and only clears cells and swaps the selector
        /// when they differ, so an equivalent selector keeps the current cells.
        /// </summary>
        public void SetMemberSelectorFilter(MemberSelector memberSelector)
        {
            if (memberSelector.GetFilterAsString() !=
                Collection.MemberSelector.GetFilterAsString())
            {
                ClearCells();
                Collection.MemberSelector = memberSelector;
            }
        }
        /// <summary>
        /// Clears the cached cells first, then asks the collection's model to refresh.
        /// </summary>
        public void RefreshCollection()
        {
            ClearCells();
            Collection.Adapter.Model.Refresh();
        }
        #endregion

        #region Implementation
        /// <summary>
        /// A text is a leader when the current member selector reports its id as one; a null text,
        /// or a selector without group-leader support, makes every object a leader.
        /// </summary>
        private bool CheckObjectIsGroupLeader (BaseText baseText)
        {
            if (baseText != null)
            {
                IGroupLeaderMemberSelector selector =
                    Collection.MemberSelector as IGroupLeaderMemberSelector;

                if (selector != null)
                    return selector.IsGroupLeader(baseText.Id);
            }

            return true;
        }

        /// <summary>
        /// Example: with Grouping on, a leader row gets LightGray and a member row gets
        /// Color.Empty; with Grouping off or a null object, every row gets Color.Empty.
        /// </summary>
        internal Color CheckForGroupLeaderAndGetBackground(IHmiObject referringObject)
        {
            if (Grouping && (referringObject != null))
            {
                // "groupleader" : lightgray, 
                // others        : transparent

                if (CheckObjectIsGroupLeader(referringObject as BaseText))
                    return Color.LightGray;
                else
                    return Color.Empty;
            }

            return Color.Empty;
        }
        #endregion

        #region AssociateData Delegate Methods
        /// <summary>
        /// When the ReferenceHost column is visible, the parents of all texts on the page are
        /// loaded; otherwise only those that ShouldLoadParentHmiObjects selects.
        /// </summary>
        private IList OnAssociateCollectionPageData(IList objects)
        {
            if (associatedGrid.Columns["ReferenceHost"].Visible == true)
                return LoadParentHmiObjects(objects, true);
            else
                return LoadParentHmiObjects(objects, false);
        }

        /// <summary>
        /// Returns the extra parent objects to associate with a page, or null when none were
        /// gathered or the manager host is missing.
        /// </summary>
        private IList LoadParentHmiObjects(IList objects, bool loadAll)
        {
            ArrayList objList = new ArrayList();

            // Maps each parent type to a list of its distinct parent ids, so each type needs only
            // one batch load.
            Hashtable parentsByType = new Hashtable();
            // The foreach cast throws if the page holds an object that is not a BaseText.
            foreach (BaseText baseText in objects)
            {
                // Texts without a parent are skipped.
                if (baseText.Parent != HmiObjectHandle.Empty)
                {
                    // Check whether we have to treat the parent hmi object special. 
                    if (loadAll || ShouldLoadParentHmiObjects(baseText))
                    {
                        IList list = (IList)parentsByType[baseText.Parent.HmiType];

                        if (list == null)
                        {
                            list = new ArrayList();
                            parentsByType[baseText.Parent.HmiType] = list;
                        }

                        // Example: three texts sharing one parent add that parent's id once.
                        if (!list.Contains(baseText.Parent.Id))
                            list.Add(baseText.Parent.Id);
                    }
                }
            }


            // if we have a gathering
            // load all objectlists by type
            IManagerHost managerHost = textmanager.Context.GetService(typeof(IManagerHost)) as IManagerHost;
            // Without a manager host nothing is loaded and the method returns null.
            if (managerHost != null)
            {
                foreach (Type type in parentsByType.Keys)
                {
                    IList ids = (IList)parentsByType[type];

                    // Every type with at least one distinct parent is batch loaded.
                    if (ids.Count > 0)
                    {
                        // load objects and add them to all objects
                        IHmiObjects objColl = managerHost[type];
                        // Types for which the manager host has no collection are skipped.
                        if (objColl != null)
                        {
                            // The lists are ArrayLists of Guid built above, so this conversion to
                            // a Guid array matches their contents.
                            Guid[] idsToLoad = (Guid[])((ArrayList)ids).ToArray(typeof(Guid));

                            // create objects
                            IHmiObject[] hmiObjects = objColl.GetHmiObjects(idsToLoad);

                            // add objects to gathered objects
                            objList.AddRange(hmiObjects);
                        }
                    }
                }
            }

            // An empty result is reported as null rather than as an empty list.
            if (objList.Count > 0)
            {
                return objList;
            }
            return null;
        }
        /// <summary>
        /// Decides whether a text's parent must be loaded. The answer is true when a check that is
        /// not skipped has a callback interface that the parent type implements but its manager
        /// collection does not already provide, and the answer is cached per parent type in
        /// tableLoadParentTypes.
        /// </summary>
        private bool ShouldLoadParentHmiObjects(BaseText baseText)
        {
            // When both validation and empty text init are skipped, the parent is not needed and
            // nothing is cached.
            if (!baseText.SkipTextValidation || !baseText.SkipEmptyTextInit)
            {
                // A cached answer is reused even for texts whose skip flags differ from those of
                // the text that produced it.
                if (tableLoadParentTypes.Contains(baseText.Parent.HmiType))
                {
                    return (bool)tableLoadParentTypes[baseText.Parent.HmiType];
                }
                else
                {
                    IManagerHost managerHost = textmanager.Context.GetService(typeof(IManagerHost)) as IManagerHost;
                    // Without a manager host the result is false and is not cached, so the check
                    // runs again next time.
                    if (managerHost != null)
                    {
                        // when everything is skipped, there is no need to load the parent object

                        if (!baseText.SkipTextValidation)
                        {
                            // is the call back method maybe already implemented
                            if (!(managerHost[baseText.Parent.HmiType] is ITextObjectValidateTextCallback))
                            {
                                // although the callback interface is not yet implemented, the hmi object type
                                // may support it.
                                if (typeof(ITextObjectValidateTextCallback).IsAssignableFrom(baseText.Parent.HmiType))
                                {
                                    // save in hash
                                    tableLoadParentTypes[baseText.Parent.HmiType] = true;
                                    return true;
                                }
                            }
                        }
                        if (!baseText.SkipEmptyTextInit)
                        {
                            // is the call back method maybe already implemented
                            if (!(managerHost[baseText.Parent.HmiType] is ITextObjectTextContentCallback))
                            {
                                // although the callback interface is not yet implemented, the hmi object type
                                // may support it.
                                if (typeof(ITextObjectTextContentCallback).IsAssignableFrom(baseText.Parent.HmiType))
                                {
                                    // save in hash
                                    tableLoadParentTypes[baseText.Parent.HmiType] = true;
                                    return true;
                                }
                            }
                        }
                      
                        // save in hash
                        tableLoadParentTypes[baseText.Parent.HmiType] = false;
                    }
                }
            }

            return false;
        }
        #endregion

        #region private members
        private ITextManager textmanager;
        /// <summary>
        /// Maps a parent type to a bool saying whether parents of that type must be loaded.
        /// </summary>
        private Hashtable tableLoadParentTypes = new Hashtable();

        /// <summary>
        /// Grid whose ReferenceHost column visibility and rebuild suppression this data uses.
        /// </summary>
        private IGrid associatedGrid;
        private bool grouping;
        private IEventManager eventManager;
        #endregion
    }
    #endregion
}
