/*
 * Builds grid view data with one row for each device font setting object, plus two columns (online
 * language flag and download order) that come from the online language object of the same name.
 * The constructor adds the columns and loads both dynamic collections into case-insensitive name
 * tables, inserting a row for each font setting. It then subscribes to add and remove events on
 * both collections and to changed events on the online language manager, and sorts the rows with
 * DeviceFontSettingRowComparer. The event handlers keep the name tables and rows in step, re-sort
 * when online languages change, and raise matrix change events so the grid redraws. Dispose
 * removes those subscriptions and releases both collections.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Keeps and supplies information about download orders.
    /// </summary>
    class DeviceLanguageFontSettingViewData : ViewData
    {
        #region members
        private HmiObjectHandle handleOnlineLanguageFolder;
        private HmiObjectHandle handledeviceFontSettingFolder;
        private IDeviceLanguageFontSettingManager managerDeviceLanguageFontSetting;
        private IOnlineLanguageManager managerOnlineLanguage;
        private IHmiObjectCollection collectionOnlineLanguage;
        private IHmiObjectCollection collectionDeviceFontSetting;
        /// <summary>
        /// Keyed by object Name and case-insensitive, so "German" and "german" share one entry and
        /// a later object with the same name overwrites the earlier one; 32 is only the initial
        /// capacity.
        /// </summary>
        private Hashtable fontSettingNameObjectPairs = CollectionsUtil.CreateCaseInsensitiveHashtable(32);
        /// <summary>
        /// Font setting rows are matched to online languages by looking up the font setting's own
        /// name here, ignoring case.
        /// </summary>
        private Hashtable onlineLanguageNameObjectPairs = CollectionsUtil.CreateCaseInsensitiveHashtable(32);
        /// <summary>
        /// Used by SetOnlineLanguageOrderAttribute to find the displayed row for a font setting
        /// object.
        /// </summary>
        private IGrid bodyGrid;
        /// <summary>
        /// Shared by every IsOnlineLanguage cell attribute created in CellDescriptionFactory.
        /// </summary>
        private OnlineLanguageInfo onlineLanguageInfo;

        /// <summary>
        /// This variable is true, when device changes the DownloadOrders 
        /// and we are not interested in this,
        /// because the view data change accordingly to the device
        /// </summary>
        internal bool IgnoreOnlineLanguageChangedEvent = false;
        #endregion //members

        #region constructors
        ///<param name="columns">Is a collection of identifiers that should be passed as column identifiers 
        /// to this viev data.</param>
        ///<param name="baseHandle">Base Handle for Online Language Folder and Font Setting Folder</param>
        ///<param name="managerDeviceLanguageFontSetting">DeviceLanguageFonts Manager</param>
        ///<param name="managerOnlineLanguage">OnlineLanguage Manager </param>
        ///<param name="bodyGrid">Body Grid where in the data bindning done </param>
        public DeviceLanguageFontSettingViewData(GridColumn[] columns, HmiObjectHandle baseHandle,
            IDeviceLanguageFontSettingManager managerDeviceLanguageFontSetting, IOnlineLanguageManager managerOnlineLanguage, IGrid bodyGrid)
        {
            // Any SystemException is logged and swallowed, so construction finishes with only the
            // fields set before the failure; the null checks on the collections elsewhere cover
            // fields that were never assigned.
            try
            {
                int i=0;
                // Adds one data column per GridColumn, bound by its member name, with flag 0.
                for (i = 0; i < columns.Length; ++i)
                {
                    AddColumn(columns[i].columnIdent, columns[i].memberName, (ItemHashtable)null, 0);
                }

                // The row header column gets flag 1 and is added after all data columns; its
                // identifier is also appended to every row's association list below.
                AddColumn("_rowheadercolumn_", string.Empty, (ItemHashtable)null, 1);

                this.managerDeviceLanguageFontSetting = managerDeviceLanguageFontSetting;
                this.managerOnlineLanguage = managerOnlineLanguage;
                this.bodyGrid = bodyGrid;
                // Both folders are the default system folders that each manager derives from the
                // same base handle.
                handledeviceFontSettingFolder = ((IHmiObjects)this.managerDeviceLanguageFontSetting).GetDefaultSystemFolder(baseHandle).Handle;
                handleOnlineLanguageFolder = ((IHmiObjects)this.managerOnlineLanguage).GetDefaultSystemFolder(baseHandle).Handle;

                //Populate all the Font Setting objects 
                MemberSelector ps = ParentSelector.Create(this.handledeviceFontSettingFolder, (string)null);
                IHmiObjectManagerCollections ohmolcFontsettingManager = managerDeviceLanguageFontSetting as IHmiObjectManagerCollections;
                // This is a dynamic collection of the folder's children; its add and remove events
                // keep the rows in sync after construction.
                this.collectionDeviceFontSetting = ohmolcFontsettingManager.GetDynamicCollection(null, ps, false);
                if (collectionDeviceFontSetting != null)
                {
                    foreach (object obj in this.collectionDeviceFontSetting)
                    {
                        if (obj != null && obj is IHmiObject)
                        {
                            IHmiObject dlfsetting = (obj as IHmiObject);
                            if (dlfsetting != null)
                            {
                                // On duplicate names the last object wins in the table, but each
                                // object still gets its own row.
                                this.fontSettingNameObjectPairs[dlfsetting.Name] = dlfsetting;
                                // The font setting object itself becomes the row identifier.
                                this.InsertRow(AreaDescription.BottomRow, true, dlfsetting, null);
                                // InsertRow creates this association list; it receives the object
                                // itself and the row header column identifier so both cells belong
                                // to the row.
                                ArrayList ar = (ArrayList)this.RowCellAssoc[dlfsetting];
                                ar.Add(dlfsetting);

                                ar.Add("_rowheadercolumn_");
                            }
                        }
                    }
                }

                if (this.collectionDeviceFontSetting != null)
                {
                    // The handlers are attached only when the collection exists; Dispose detaches
                    // them under the same condition.
                    IHmiObjectCollectionEvents coll = this.collectionDeviceFontSetting as IHmiObjectCollectionEvents;
                    coll.ObjectAddedEvent += new HmiObjectEventHandler(this.DeviceLanguageFontSettingViewData_ObjectAdded);
                    coll.ObjectRemovedEvent += new HmiObjectEventHandler(this.DeviceLanguageFontSettingViewData_ObjectRemoved);
                }
                //Populate all the OnlineLanguage objects 
                ohmolcFontsettingManager = managerOnlineLanguage as IHmiObjectManagerCollections;
                ps = ParentSelector.Create(this.handleOnlineLanguageFolder, (string)null);
                // The variable is reused, now holding the online language manager's collections
                // interface.
                this.collectionOnlineLanguage = ohmolcFontsettingManager.GetDynamicCollection(null, ps, false);

                if (collectionOnlineLanguage != null)
                {
                    foreach (object obj in this.collectionOnlineLanguage)
                    {
                        if (obj != null && obj is IHmiObject)
                        {
                            var lang = (obj as IHmiObject);
                            if (lang != null)
                            {
                                // Online languages get no rows of their own; they only feed the
                                // two extra columns of font setting rows with a matching name.
                                this.onlineLanguageNameObjectPairs[lang.Name] = lang;
                            }
                        }

                    }

                    var onlineLanguageCollectionEvents = this.collectionOnlineLanguage as IHmiObjectCollectionEvents;
                    onlineLanguageCollectionEvents.ObjectAddedEvent += new HmiObjectEventHandler(this.DeviceLanguageFontSettingViewData_OnlineLanguageAdded);
                    onlineLanguageCollectionEvents.ObjectRemovedEvent += new HmiObjectEventHandler(this.DeviceLanguageFontSettingViewData_OnlineLanguageRemoved);
                    // Manager-level changed events are needed because a DownloadOrder edit neither
                    // adds nor removes objects, so the collection events would miss it.
                    var onlineLanguageManagerEvents = this.managerOnlineLanguage as IHmiObjectManagerEvents;
                    if (onlineLanguageManagerEvents != null)
                    {
                        onlineLanguageManagerEvents.ObjectChangedEvent += new ObjectChangedEventHandler(this.DeviceLanguageFontSettingViewData_OnlineLanguageChanged);
                    }
                }

                // Created even when the online language collection is null; the rows are sorted
                // right after this, once both name tables are filled.
                this.onlineLanguageInfo = new OnlineLanguageInfo(this.collectionOnlineLanguage, this.managerOnlineLanguage, this.handleOnlineLanguageFolder);
                
                //Sort by DownloadOrders
                rowIdentOrder.Sort(new DeviceFontSettingRowComparer(this));
            }

            catch (SystemException ex)
            {
                LanguageSnapinDebug.LogException(this, ex);
            }
        }
        #endregion //constructors
                
        #region IDisposable
        /// <summary>
        /// Disposes the object.
        /// </summary>
        public override void Dispose()
        {
            // Clears the tables first, then detaches and disposes both collections, and finally
            // drops the manager and grid references.
            if (this.fontSettingNameObjectPairs != null)
            {
                this.fontSettingNameObjectPairs.Clear();
                this.fontSettingNameObjectPairs = null;
            }

            if (this.onlineLanguageNameObjectPairs != null)
            {
                this.onlineLanguageNameObjectPairs.Clear();
                this.onlineLanguageNameObjectPairs = null;
            }

            if (this.collectionDeviceFontSetting != null)
            {
                IHmiObjectCollectionEvents iHmiOColDFSettings = this.collectionDeviceFontSetting as IHmiObjectCollectionEvents;
                // Removing a freshly created delegate works because delegate equality compares
                // target and method.
                iHmiOColDFSettings.ObjectAddedEvent -= new HmiObjectEventHandler(this.DeviceLanguageFontSettingViewData_ObjectAdded);
                iHmiOColDFSettings.ObjectRemovedEvent -= new HmiObjectEventHandler(this.DeviceLanguageFontSettingViewData_ObjectRemoved);
                this.collectionDeviceFontSetting.Dispose();
                this.collectionDeviceFontSetting = null;
            }
            if (this.collectionOnlineLanguage != null)
            {
                IHmiObjectCollectionEvents iHmiOColDFSettings = collectionOnlineLanguage as IHmiObjectCollectionEvents;
                iHmiOColDFSettings.ObjectAddedEvent -= new HmiObjectEventHandler(this.DeviceLanguageFontSettingViewData_OnlineLanguageAdded);
                iHmiOColDFSettings.ObjectRemovedEvent -= new HmiObjectEventHandler(this.DeviceLanguageFontSettingViewData_OnlineLanguageRemoved);
                this.collectionOnlineLanguage.Dispose();
                this.collectionOnlineLanguage = null;
                // The manager's changed handler is removed only inside this branch, matching the
                // constructor, which adds it only when the online language collection exists.
                if (this.managerOnlineLanguage != null)
                {
                    var ombolcOnlineLanguageEvt = this.managerOnlineLanguage as IHmiObjectManagerEvents;
                    if (ombolcOnlineLanguageEvt != null)
                    {
                        ombolcOnlineLanguageEvt.ObjectChangedEvent -= new ObjectChangedEventHandler(this.DeviceLanguageFontSettingViewData_OnlineLanguageChanged);
                    }
                }
            }

            this.managerDeviceLanguageFontSetting = null;
            this.managerOnlineLanguage = null;
            this.bodyGrid = null;
        }
        #endregion
        
        #region public methods
        ///<summary>
        ///See HmiGridControl.CellDescriptionFactory() for details.
        ///</summary>
        public override CellDescription CellDescriptionFactory(ObjectAttribute objAttribute, ItemHashtable itemHash, string colIdent, object rowIdent)
        {
            // Only rows identified by an IHmiObject get the two special online language cells;
            // every other column, and every non-IHmiObject row, gets a FontSettingCellDescription.
            IHmiObject ihmi = rowIdent as IHmiObject;
            if (ihmi != null)
            {
                if (colIdent == "IsOnlineLanguage")
                {
                    // Looks up the online language by the font setting's name; if none matches,
                    // the manager's prototype is passed instead.
                    OnlineLanguageAttribute onlLangAttr = new OnlineLanguageAttribute(this.GetOnlineLangauge(ihmi.Name), ihmi.Name, this.onlineLanguageInfo);
                    return new OnlineLanguageCellDescription(onlLangAttr);
                }
                else if (colIdent == "DownloadOrder")
                {
                    OnlineLanguageOrderAttribute onlLangOrderAttr = new OnlineLanguageOrderAttribute(this.GetOnlineLangauge(ihmi.Name));
                    return new OnlineLanguageOrderCellDescription(onlLangOrderAttr);
                }
            }
            return new FontSettingCellDescription(objAttribute, itemHash);
        }

        /// <summary>
        /// Gets an IHmiObject for the given name from the OnlineLanguage Manager.
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="noPrototype">Flag that indicates that null instead of the prototype is returned in case of not found</param>
        /// <returns>the wanted object</returns>
        internal IHmiObject GetOnlineLangauge(string name, bool noPrototype)
        {
            // The lookup needs both the collection and a table entry; after Dispose the collection
            // is null, so the call falls through to the fallback.
            if (this.collectionOnlineLanguage != null && this.onlineLanguageNameObjectPairs.ContainsKey(name))
            {
                IHmiObject result = this.onlineLanguageNameObjectPairs[name] as IHmiObject;
                if (result != null)
                {
                    return result;
                }
            }
            // For example, if "English" is not in the table, GetOnlineLangauge("English") returns
            // the manager's prototype, while GetOnlineLangauge("English", true) returns null.
            return noPrototype == false ? this.managerOnlineLanguage.GetHmiPrototype() : null;
        }

        /// <summary>
        /// Gets an IHmiObject for the given name from the OnlineLanguage Manager.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>the wanted object</returns>
        internal IHmiObject GetOnlineLangauge(string name)
        {
            return GetOnlineLangauge(name, false);
        }

        /// <summary>
        /// Get the  DeviceLanguageFontSetting objects from the hashtable , if not there get the prototype from the manager.
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>The  DeviceLanguageFontSetting objects</returns>
        internal IHmiObject GetDeviceFontSettingObject(string name)
        {
            // Checks only the name table, not the collection.
            if (this.fontSettingNameObjectPairs.ContainsKey(name))
            {
                IHmiObject result = this.fontSettingNameObjectPairs[name] as IHmiObject;
                if (result != null)
                {
                    return result;
                }
            }
            // Falls back to the prototype, so callers always get an object rather than null.
            return this.managerDeviceLanguageFontSetting.GetHmiPrototype();
        }
        #endregion //public methods

        #region helper methods

        /// <summary>
        /// Checks the referring object  exists in the grid cells. And set if found
        /// </summary>
        /// <param name="args">This should be an Object event args</param>
        /// <param name="ReferringObject">The object to set as referring object</param>
        private void SetOnlineLanguageOrderAttribute(HmiObjectEventArgs args, object ReferringObject)
       {
            try
            {
                // Returns early on null args, so nothing is looked up or changed.
                if (args == null)
                    return;
                // Uses the online language's name to find the font setting of the same name; if
                // there is none, the prototype is returned and the row lookup below is done with
                // it.
                object fontSettingObject = this.GetDeviceFontSettingObject(args.Object.Name);
                if (fontSettingObject != null)
                {
                    // The grid indexes rows by their identifier object, which is the font setting
                    // object inserted as the row.
                    Row row = this.bodyGrid.Rows[fontSettingObject];
                    if (row != null)
                    {
                        for (int i = 0; i < row.ContainedCells.Count; i++)
                        {
                            if (row.ContainedCells[i] is Cell)
                            {
                                Cell cell = row.ContainedCells[i] as Cell;
                                if (cell != null)
                                {
                                    string colIdent = cell.AssociatedColumn.Identifier;
                                    // Only these two columns hold attributes tied to an online
                                    // language object.
                                    if (colIdent == "DownloadOrder" || colIdent == "IsOnlineLanguage")
                                    {
                                        DeviceFontSettingAttribute attr = cell.CellData.Content as DeviceFontSettingAttribute;
                                        if (attr != null)
                                        {
                                            // Points the existing cell attribute at the new online
                                            // language, or at the prototype when the language was
                                            // removed, without rebuilding the row.
                                            attr.SetReferringObject(ReferringObject);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (SystemException exc)
            {
                // Logged and not rethrown, so a failure here does not interrupt the event handler
                // that called it.
                LanguageSnapinDebug.LogException(this, exc);
            }
        }
        /// <summary>
        /// Delegate which catches the devicetype Changed event.
        /// </summary>
        /// <param name="source">Sender of the event should be device.</param>
        /// <param name="args">Args of the event.</param>
        internal void OnDeviceTypeChanged(Object source, DeviceTypeChangeEventArgs args)
        {
            if (this.onlineLanguageInfo != null)
            {
                // Forwarded only when the info object exists.
                this.onlineLanguageInfo.HandleDeviceTypeChange(args);
            }
        }
        #endregion //helper methods

        #region Event Handlers
        private void DeviceLanguageFontSettingViewData_ObjectAdded(object sender, HmiObjectEventArgs args)
        {
            if (args != null && args.Object != null)
            {
                // Repeats the constructor's per-object steps: table entry, bottom row, and
                // association list with the row header identifier.
                this.fontSettingNameObjectPairs[args.Object.Name] = args.Object;
                this.InsertRow(AreaDescription.BottomRow, true, args.Object, null);
                ArrayList ar = (ArrayList)this.RowCellAssoc[args.Object];
                ar.Add(args.Object);
                ar.Add("_rowheadercolumn_");

                // DimensionChange with NumOfElements 1 tells the grid one row was added; the
                // identifier is the base object, not the event's object.
                MatrixChangeEventArgs e = new MatrixChangeEventArgs();
                e.EventType = MatrixChangeEventArgs.MatrixChangeType.DimensionChange;
                e.NumOfElements = 1;
                e.Identifiers = new object[] { args.Object.BaseHmiObject };
                this.FireOnMatrixChangeEvent(e);
            }
        }

        private void DeviceLanguageFontSettingViewData_ObjectRemoved(object sender, HmiObjectEventArgs args)
        {
            if (args != null && args.Object != null)
            {
                if (this.fontSettingNameObjectPairs.ContainsKey(args.Object.Name))
                {
                    // Removed from the name table before the row lookup, so this entry is gone
                    // even if the row deletion below stops early.
                    this.fontSettingNameObjectPairs.Remove(args.Object.Name);
                }

                // The row to delete is found through the base object's proxy from GetProxy(true),
                // not through args.Object; if either step fails, the error is logged and the row
                // stays.
                HmiObject baseObj = args.Object.BaseHmiObject as HmiObject;
                if (baseObj == null)
                {
                    LanguageSnapinDebug.LogException(this, new ApplicationException("Could not get the base object"));
                    return;
                }

                IHmiObject row = baseObj.GetProxy(true);
                if (row == null)
                {
                    LanguageSnapinDebug.LogException(this, new ApplicationException("Could not get the proxy using GetProxy(true) method"));
                    return;
                }

                this.DeleteRows(new object[] { row });

                MatrixChangeEventArgs e = new MatrixChangeEventArgs();
                e.EventType = MatrixChangeEventArgs.MatrixChangeType.DimensionChange;
                // NumOfElements -1 signals that one row was removed.
                e.NumOfElements = -1;
                e.Identifiers = new object[] { args.Object.BaseHmiObject };
                this.FireOnMatrixChangeEvent(e);
            }
        }
        private void DeviceLanguageFontSettingViewData_OnlineLanguageAdded(object sender, HmiObjectEventArgs args)
        {
            if (args != null && args.Object != null)
            {
                // The table is updated before sorting, and the comparer receives this view data,
                // so the new order reflects the added language.
                this.onlineLanguageNameObjectPairs[args.Object.Name] = args.Object;
                this.rowIdentOrder.Sort(new DeviceFontSettingRowComparer(this));

                //update grid
                MatrixChangeEventArgs e = new MatrixChangeEventArgs();
                // CellContentChange leaves the row count as it is; only cell contents are redrawn.
                e.EventType = MatrixChangeEventArgs.MatrixChangeType.CellContentChange;
                e.NumOfElements = 1;
                e.Identifiers = new object[] { args.Object };
                this.FireOnMatrixChangeEvent(e);

                // Repoints the matching font setting row's cells to the newly added language
                // object.
                this.SetOnlineLanguageOrderAttribute(args, args.Object);
            }
        }

        private void DeviceLanguageFontSettingViewData_OnlineLanguageRemoved(object sender, HmiObjectEventArgs args)
        {
            if (args != null && args.Object != null)
            {
                if (this.onlineLanguageNameObjectPairs.ContainsKey(args.Object.Name))
                {
                    this.onlineLanguageNameObjectPairs.Remove(args.Object.Name);
                }

                this.rowIdentOrder.Sort(new DeviceFontSettingRowComparer(this));

                //update grid
                MatrixChangeEventArgs e = new MatrixChangeEventArgs();
                e.EventType = MatrixChangeEventArgs.MatrixChangeType.CellContentChange;
                e.NumOfElements = 1;
                e.Identifiers = new object[] { args.Object };
                this.FireOnMatrixChangeEvent(e);

                // After removal, the cells of the matching row are pointed at the manager's
                // prototype.
                this.SetOnlineLanguageOrderAttribute(args, this.managerOnlineLanguage.GetHmiPrototype());
            }
        }

        private void DeviceLanguageFontSettingViewData_OnlineLanguageChanged(object sender, ObjectChangedEventArgs args)
        {
            // When IgnoreOnlineLanguageChangedEvent is true, changed events are dropped entirely,
            // with no re-sort and no redraw.
            if (this.IgnoreOnlineLanguageChangedEvent == true)
                return;
            if (args != null)
            {
                // Only DownloadOrder changes affect the row order; changes to other properties are
                // ignored.
                if (args.PropertyName == "DownloadOrder")
                {
                    this.rowIdentOrder.Sort(new DeviceFontSettingRowComparer(this));

                    //update grid
                    var e = new MatrixChangeEventArgs();
                    e.EventType = MatrixChangeEventArgs.MatrixChangeType.CellContentChange;
                    e.NumOfElements = 1;
                    e.Identifiers = new object[] { args.Object };
                    this.FireOnMatrixChangeEvent(e);
                }
            }
        }
        #endregion //Event Handlers
    }
}
