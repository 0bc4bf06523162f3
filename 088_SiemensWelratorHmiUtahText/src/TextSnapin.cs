/*
 * Routes the text export, text import and copy-to-dictionary commands, and refreshes the open text
 * views while a device is being destroyed. DoCommand sends each command ID to one of three places:
 * a global export or import, ExportImportTextForSelectedComponents, or the startup check service
 * for UpdateCommandUI queries. Anything not handled here falls through to the base class. The
 * selection path turns each selected item into an HMI object, asks the text export/import
 * implementation for member selectors and collects them. Both paths post TemporizeExportImport to
 * the main frame with BeginInvoke and show a wait cursor, so the real work runs later on the UI
 * thread. Services and managers are fetched lazily from Context and cached in fields.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;

using Siemens.Welrator.HmiEditor.Common.XML;
using Siemens.Welrator.Hmi.Utah;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.InterfacesUI;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Framework.InterfacesUI;
using Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Text.TextImportExport;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.LocalizerDirectory;

using Siemens.Welrator.Hmi.Utah.FactoryDirectory;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis.DiagnosisClasses;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Snap-in for project texts. Handles the export and import of texts,
	/// copying texts to the dictionary and refreshing the open text views
	/// when a device is destroyed.
	/// </summary>
	[
		UtahSnapIn,
		UtahLocal
	]
	public class TextSnapIn : BaseTextSnapIn
	{
		#region Constructors
        /// <summary>
        /// Passes the text object type and TextView as the view type to the base snap-in.
        /// </summary>
        public TextSnapIn()
            :base(TypeResolver.TextObject, typeof(TextView))
		{
		}
        #endregion Constructors

		#region Fields

        /// <summary>
        /// Filled on first read of SelectedComponents and set back to null by DoPreDetach when
        /// canCloseQuery is false.
        /// </summary>
        private IGlobalFocusService iGlobalFocusService;
        /// <summary>
        /// Filled by the TextExportImportService property. TemporizeExportImport reads this field
        /// directly right after touching that property. DoPreDetach clears it when canCloseQuery is
        /// false.
        /// </summary>
        private ITextExportImportService textExportImportService;
		/// <summary>
		/// Lazy cache behind the TextManager property; a null lookup result is retried on the next
		/// read.
		/// </summary>
		private IHmiObjects textManager;
		/// <summary>
		/// Lazy cache behind the UITextManager property, used only for UI text folders.
		/// </summary>
		private IHmiObjects uiTextManager;
		/// <summary>
		/// Lazy cache behind NameService; stays null while Context is null.
		/// </summary>
		private INameService nameService;
        /// <summary>
        /// Created once by the ExpImpHelper property and handed to every TextImExportClient this
        /// snap-in creates.
        /// </summary>
        private ExpImpHelper expImpClass;
		#endregion Fields

        #region Constants

        /// <summary>
        /// Signature posted through BeginInvoke. A null collection selects the global run, and
        /// oldCursor is the cursor that was current before the wait cursor was shown.
        /// </summary>
        private delegate void TemporizeExportImportDelegate(ITextExportImportCollection textExportImportCollection, bool export, System.Windows.Forms.Cursor oldCursor);

        /// <summary>
        /// Both global commands post a run with no collection, so the client decides what to export
        /// or import.
        /// </summary>
        private const string CommandID_OnGlobalTextExport = "OnGlobalTextExport";
        private const string CommandID_OnGlobalTextImport = "OnGlobalTextImport";
        private const string CommandID_OnCopyToDictionary = "OnCopyToDictionary";
        /// <summary>
        /// Export of the selection; the FirstLevel variant does exactly the same, passing allLevels
        /// as false.
        /// </summary>
        private const string CommandID_TextExport = "Text.Export";
        private const string CommandID_TextExportFirstLevel = "Text.ExportAll.ExportFirstLevel";
        /// <summary>
        /// Among the export IDs, only this one passes allLevels as true, which matters only for
        /// plain folders.
        /// </summary>
        private const string CommandID_TextExportAllLevels = "Text.ExportAll.ExportAllLevels";
        /// <summary>
        /// UpdateCommandUI IDs are not answered here but forwarded to the startup check service.
        /// </summary>
        private const string CommandID_TextExportUpdateCommandUI = "Text.Export.UpdateCommandUI";
        private const string CommandID_TextExportAllUpdateCommandUI = "Text.ExportAll.UpdateCommandUI";
        private const string CommandID_TextExportFirstLevelUpdateCommandUI = "Text.ExportAll.ExportFirstLevel.UpdateCommandUI";
        private const string CommandID_TextExportAllLevelsUpdateCommandUI = "Text.ExportAll.ExportAllLevels.UpdateCommandUI";

        /// <summary>
        /// Import of the selection; the FirstLevel variant does the same with allLevels false.
        /// </summary>
        private const string CommandID_TextImport = "Text.Import";
        private const string CommandID_TextImportFirstLevel = "Text.ImportAll.ImportFirstLevel";
        /// <summary>
        /// Among the import IDs, only this one passes allLevels as true.
        /// </summary>
        private const string CommandID_TextImportAllLevels = "Text.ImportAll.ImportAllLevels";
        private const string CommandID_TextImportUpdateCommandUI = "Text.Import.UpdateCommandUI";
        private const string CommandID_TextImportAllUpdateCommandUI = "Text.ImportAll.UpdateCommandUI";
        private const string CommandID_TextImportFirstLevelUpdateCommandUI = "Text.ImportAll.ImportFirstLevel.UpdateCommandUI";
        private const string CommandID_TextImportAllLevelsUpdateCommandUI = "Text.ImportAll.ImportAllLevels.UpdateCommandUI";

        #endregion
        #region Properties

        /// <summary>
        /// Cached startup check service. It is requested as IStartupCheckService but used as
        /// ICommandTarget, so the `as` cast leaves it null when the service is missing or lacks
        /// that interface, and then the lookup repeats on every read.
        /// </summary>
        private ICommandTarget startupCheckService;
        protected ICommandTarget StartupCheckService
        {
            get
            {
                if (startupCheckService == null)
                {
                    startupCheckService = (Context.GetService(typeof(IStartupCheckService)) as ICommandTarget);
                }
                return startupCheckService;
            }
        }
        #endregion Properties

        #region ICommandTarget Members
        /// <summary>
        /// Returns true when the command was handled here. A false result from any case, including
        /// an unknown ID or a startup check that answered false, is replaced by whatever
        /// base.DoCommand returns.
        /// </summary>
        protected override bool DoCommand(object sender, CommandArgs commandArgs)
        {
            bool success = false;

            switch (commandArgs.CommandID)
            {
                case CommandID_OnGlobalTextExport:
                    case CommandID_OnGlobalTextImport:                
                       // Posts a global run with a null collection. Cursor.Current is captured
                       // into the arguments before the wait cursor is set, so
                       // TemporizeExportImport can restore the earlier cursor.
                       IWorkbenchFrame frame = Context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
                        ((Control)frame.MainFrame).BeginInvoke(new TemporizeExportImportDelegate(TemporizeExportImport), new object[] { null, commandArgs.CommandID == CommandID_OnGlobalTextExport ? true : false, Cursor.Current });                 
                        // Set after queuing: the posted call runs only when control returns to the
                        // message loop, so the wait cursor shows until the work begins.
                        Cursor.Current = Cursors.WaitCursor;
                    success = true;
                    break;

                case CommandID_OnCopyToDictionary:
                    // Looked up on each use, not cached. When the service is missing, the command
                    // still counts as handled.
                    INortaVelDictionaryService dictionaryService = DictionaryService;
                    if (dictionaryService != null)
                    {
                        dictionaryService.CopyTextsToDictionary(TypeResolver.TextObject);
                    }
                    success = true;
                    break;
                
                case CommandID_TextExport:
                case CommandID_TextExportFirstLevel:
                    // Selection export for one level: export is true, allLevels is false.
                    ExportImportTextForSelectedComponents(true, false);
                    success = true;
                    break;

                case CommandID_TextExportAllLevels:
                    ExportImportTextForSelectedComponents(true, true);
                    success = true;
                    break;

                // All UpdateCommandUI queries land here. Without a startup check service, success
                // stays false and the base class answers the query.
                case CommandID_TextExportAllUpdateCommandUI:
                case CommandID_TextImportAllUpdateCommandUI:

                case CommandID_TextExportUpdateCommandUI:
                case CommandID_TextImportUpdateCommandUI:
                case CommandID_TextExportFirstLevelUpdateCommandUI:
                case CommandID_TextImportFirstLevelUpdateCommandUI:
                case CommandID_TextExportAllLevelsUpdateCommandUI:
                case CommandID_TextImportAllLevelsUpdateCommandUI:
                    if (StartupCheckService != null)
                    {
                        success = StartupCheckService.OnCommand(sender, commandArgs);
                    }
                    break;
                
                case CommandID_TextImport:
                case CommandID_TextImportFirstLevel:
                    // Selection import for one level: export is false, allLevels is false.
                    ExportImportTextForSelectedComponents(false, false);
                    success = true;
                    break;

                case CommandID_TextImportAllLevels:
                    ExportImportTextForSelectedComponents(false, true);
                    success = true;
                    break;
                default:
                    break;
            }

            if (!success)
            {
                return base.DoCommand(sender, commandArgs);
            }

            return success;
        }
        #endregion ICommandTarget Members

        #region DoPreDetach
        /// <summary>
        /// Releases the cached service references and unhooks the events before detaching.
        /// </summary>
        protected override PreDetachResult DoPreDetach(bool canCloseQuery)
        {
            // Only when canCloseQuery is false are the cached export/import and focus services
            // dropped, so a later use fetches them again. The device event handler is unhooked in
            // both cases before the base class runs.
            if (!canCloseQuery)
            {
                textExportImportService = null;
                iGlobalFocusService = null;
            }

            DoUnhookEvents();
            return base.DoPreDetach(canCloseQuery);
        }
        #endregion protected methods

        #region private methods

        #region private methods DoHookEvents, UnhookEvents
        /// <summary>
        /// Adds OnDeviceDestroyed after the base hooks. DoUnhookEvents can remove it with a new
        /// delegate instance because delegate removal matches on target and method.
        /// </summary>
        protected override void DoHookEvents()
        {
            base.DoHookEvents();
            if (EventManager != null)
            {  
                EventManager["DeviceDestroy.Destroying"].Targets += new HmiObjectEventHandler(OnDeviceDestroyed); 
            }
        }
        private void DoUnhookEvents()
        {
            if (EventManager != null)
            {
                EventManager["DeviceDestroy.Destroying"].Targets -= new HmiObjectEventHandler(OnDeviceDestroyed); 
            }
        }
        #endregion private methods DoHookEvents, UnhookEvents

        #region private properties
		/// <summary>
		/// Not cached: every read asks Context again, and the result is null when the service is
		/// absent.
		/// </summary>
		private INortaVelDictionaryService DictionaryService
		{
			get{ return Context.GetService(typeof(INortaVelDictionaryService)) as INortaVelDictionaryService;}
 
		}

        /// <summary>
        /// Lazy lookup; while the service is unavailable the field stays null and the lookup is
        /// repeated on each read.
        /// </summary>
        private ITextExportImportService TextExportImportService
        {
            get
            {
                if (textExportImportService == null)
                {
                    textExportImportService = Context.GetService(typeof(ITextExportImportService)) as ITextExportImportService;
                }
                return textExportImportService;
            }
        }

        /// <summary>
        /// gets the SelectedComponents via the ISelectionService
        /// </summary>
        private ICollection SelectedComponents
        {
            // With exactly one selected item, returns the primary selection wrapped in an array;
            // otherwise returns the service's selected components. Without a focus service it
            // returns an empty array, so the caller's loop simply does nothing.
            get
            {
                if (iGlobalFocusService == null)
                {
                    iGlobalFocusService = Context.GetService(typeof(IGlobalFocusService)) as IGlobalFocusService;
                }
                if (iGlobalFocusService != null)
                {
                    if (iGlobalFocusService.SelectionCount == 1)
                    {
                        return new object[] { iGlobalFocusService.PrimarySelection };
                    }
                    else
                    {
                        return iGlobalFocusService.GetSelectedComponents();
                    }
                }
                return new object[0];
            }
        }

        #endregion properties

        #region private methods
        /// <summary>
        /// Collects member selectors for every selected object into one collection and posts it for
        /// export or import. Nothing happens when there are no view descriptors or the manager for
        /// the view's HMI type lacks IExportImportText. Nothing happens either when the selection
        /// is null.
        /// </summary>
        private void ExportImportTextForSelectedComponents(bool export, bool allLevels)
        {
            if (viewDescriptors != null && viewDescriptors.Length > 0)
            {
                //I know it's a Text - SnapIn and we work with Texts here
                //but I won't hard code it..
                Type textType = viewDescriptors[0].HmiType;

                // This manager supplies both the folder checks and the selector factories used
                // below.
                IExportImportText textExpImpl = ManagerHost[textType] as IExportImportText;
                if (textExpImpl != null)
                {
                    ICollection selectedObjects = SelectedComponents;

                    if (selectedObjects != null)
                    {
                        ITextExportImportCollection textExportImportCollection =
                            new TextExportImportCollection();

                        foreach (Object selectedObject in selectedObjects)
                        {
                            // Items that are neither HMI objects nor sites exposing one are
                            // skipped without a message.
                            IHmiObject selectedHmiObject = ParseSelectedObject(selectedObject);
                            if (selectedHmiObject != null)
                            {
                                Object selector = null;
                                IHmiObjects textManager = null;

                                // The checks are tried in order and the first match wins: text
                                // folder, UI text folder, template folder, container, any other
                                // folder, and then a single object. Only the UI text folder uses
                                // the UI text manager; every other branch uses the text manager.
                                if (textExpImpl.SpecialCheckIsTextObjectFolder(selectedHmiObject))
                                {
                                    textManager = TextManager;
                                    selector = textExpImpl.CreateMemberSelectorForTextObjectFolder();
                                }
                                else if (textExpImpl.SpecialCheckIsUITextObjectFolder(selectedHmiObject))
                                {
                                    textManager = UITextManager;
                                    selector = textExpImpl.CreateMemberSelectorForUITextObjectFolder();
                                }
                                else if (textExpImpl.SpecialCheckIsTemplateFolder(selectedHmiObject))
                                {
                                    textManager = TextManager;
                                    selector = textExpImpl.CreateMemberSelectorForTemplateFolder(selectedHmiObject as IHmiFolder);
                                }
                                else if (selectedHmiObject.IsContainer)
                                {
                                    textManager = TextManager;
                                    selector = textExpImpl.CreateMemberSelectorForIsContainerObject(selectedHmiObject);
                                }
                                else if (selectedHmiObject is IHmiFolder)
                                {
                                    textManager = TextManager;
                                    // allLevels is used only in this branch, for folders that
                                    // matched none of the checks above.
                                    selector = textExpImpl.CreateMemberSelectorForHmiFolder(selectedHmiObject as IHmiFolder, allLevels, 500);
                                }
                                else
                                {
                                    textManager = TextManager;
                                    // A single object is addressed through its own manager and
                                    // handle.
                                    selector = textExpImpl.CreateMemberSelectorForHmiObject(selectedHmiObject.Manager, selectedHmiObject.Handle, 500);
                                }

                                // A selector may be an array of filters, added as one entry, or a
                                // list whose array elements are each added. A null selector, any
                                // other shape and non-array list elements are dropped silently.
                                if (textManager != null && selector != null)
                                {
                                    if (selector is IMemberSelectorFilter[])
                                    {
                                        textExportImportCollection.AddToCollection(selector as IMemberSelectorFilter[], textManager);
                                    }
                                    else if (selector is IList)
                                    {
                                        foreach (Object sel in (selector as IList))
                                        {
                                            if (sel is IMemberSelectorFilter[])
                                            {
                                                textExportImportCollection.AddToCollection(sel as IMemberSelectorFilter[], textManager);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // An empty collection, for example a selection of items that resolve to no
                        // HMI object, produces a warning in the project view instead of a posted
                        // run.
                        if (textExportImportCollection.Count > 0)
                        {
                            IWorkbenchFrame frame = Context.GetService(typeof(IWorkbenchFrame)) as IWorkbenchFrame;
                            // Without a main frame the collected work is discarded and no message
                            // is written.
                            if (frame != null && frame.MainFrame != null)
                            {
                                ((Control)frame.MainFrame).BeginInvoke(new TemporizeExportImportDelegate(TemporizeExportImport), new object[] { textExportImportCollection, export, Cursor.Current });
                                Cursor.Current = Cursors.WaitCursor;
                            }
                        }
                        else
                        {
                            ErrorService.AddMessage(this, OutputChannels.ProjectView, 0, MessageLevels.Warning,
                                SafeResourceManager.GetString("NoTextsFoundForExportImport"), null, null, null, null, null, null);
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Runs on the UI thread after being posted: it restores the saved cursor first, then
        /// exports or imports through a new TextImExportClient. With a collection it works on those
        /// entries; with null it calls the parameterless DoExport or DoImport. When the
        /// export/import service cannot be found, nothing runs.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "Siemens.Welrator.Hmi.Utah.Text.TextImportExport.TextImExportClient.#DoExport()", Justification = "The Dispose method is not called in some error cases because of much impact and only unused memory.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "Siemens.Welrator.Hmi.Utah.Text.TextImportExport.TextImExportClient.#DoImport(Siemens.Welrator.Hmi.Utah.Common.Services.ITextExportImportCollection)", Justification = "The Dispose method is not called in some error cases because of much impact and only unused memory.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "Siemens.Welrator.Hmi.Utah.Text.TextImportExport.TextImExportClient.#DoImport(Siemens.Welrator.Hmi.Utah.Common.Services.ITextExportImportCollection)", Justification = "The Dispose method is not called in some error cases because of much impact and only unused memory.")]
        private void TemporizeExportImport(ITextExportImportCollection textExportImportCollection, bool export, Cursor oldCursor)
        {
            if (oldCursor != null)
            {
                Cursor.Current = oldCursor;
            }
            if (TextExportImportService != null)
            {
                // Passes the field, which the property read in the condition above has just
                // filled.
                TextImExportClient textImExportClient = new TextImExportClient(ExpImpHelper, Context, textExportImportService);
                if (textExportImportCollection != null)
                {
                    Hashtable markedManagers = new Hashtable();
                    // Cache tuning applies only to collections with more than two entries. With
                    // two or fewer, no manager is marked, and the finally block below has nothing
                    // to restore.
                    if (textExportImportCollection.Count > 2)
                    {
                        foreach (Object entry in textExportImportCollection)
                        {
                            TextExportImportData textExportImportData = entry as TextExportImportData;
                            if (textExportImportData != null && textExportImportData.TextExportImportManager != null)
                            {
                                Type type = textExportImportData.TextExportImportManager.HmiType;
                                // Each manager is marked once, keyed by its HMI type, so a manager
                                // shared by many entries is tuned once and restored once.
                                if (type != null && !markedManagers.Contains(type))
                                {
                                    markedManagers.Add(type, null);
                                    ITextManager textManager = textExportImportData.TextExportImportManager as ITextManager;
                                    if (textManager != null)
                                    {
                                        // For the duration of the run, only new internal queries
                                        // are cached. The data access query caches are cleared
                                        // right after.
                                        textManager.ObjectQueryCache = ObjectCache.CacheNewInternalQueries;
                                        textManager.ObjectCountCache = ObjectCache.CacheNewInternalQueries;
                                        textManager.ObjectIndexCache = ObjectCache.CacheNewInternalQueries;
                                    }
                                    IInternalDataAccess internalDataAccess = textExportImportData.TextExportImportManager as IInternalDataAccess;
                                    if (internalDataAccess != null && internalDataAccess.DataAccess != null)
                                    {
                                        internalDataAccess.DataAccess.ResetQueryCaches(null, true, true, true, true);
                                    }
                                }
                            }
                        }
                    }

                    try
                    {
                    if (export)
                    {
                        textImExportClient.DoExport(textExportImportCollection);
                    }
                    else
                    {
                        textImExportClient.DoImport(textExportImportCollection);
                    }
                    }
                    finally
                    {
                    // Restores full query, count and index caching on every manager marked above.
                    // This runs after DoExport or DoImport, also when either of them throws.
                    System.Collections.IDictionaryEnumerator markEnumerator = markedManagers.GetEnumerator();
                    markEnumerator.Reset();
                    while (markEnumerator.MoveNext())
                    {
                        // Each marked type is resolved again through ManagerHost; types whose
                        // manager is not an ITextManager are skipped.
                        ITextManager textManager = ManagerHost[(markEnumerator.Key == null  ? null : markEnumerator.Key as Type)] as ITextManager;
                        if (textManager != null)
                        {
                            textManager.ObjectQueryCache = ObjectCache.AllManagerQueries;
                            textManager.ObjectCountCache = ObjectCache.AllManagerQueries;
                            textManager.ObjectIndexCache = ObjectCache.AllManagerQueries;
                        }
                    }
                    }
                }
                else
                {
                    // Null collection: the global run posted by the OnGlobalTextExport and
                    // OnGlobalTextImport commands.
                    if (export)
                    {
                        textImExportClient.DoExport();
                    }
                    else
                    {
                        textImExportClient.DoImport();
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a selected item in three tries: the item itself as an HMI object, the HMI
        /// object of a site, or the HMI object of a component's site. Returns null for null input
        /// or when no try applies.
        /// </summary>
        private IHmiObject ParseSelectedObject(object obj)
        {
            IHmiObject hmiObject = null;

            if (obj != null)
            {
                hmiObject = obj as IHmiObject;

                if (hmiObject == null && obj is IUtahSite)
                {
                    IUtahSite utahSite = obj as IUtahSite;
                    
                    if (utahSite != null)
                    {
                        hmiObject = utahSite.HmiObject;
                    }
                }

                if (hmiObject == null && obj is IComponent)
                {
                    IComponent iComponent = obj as IComponent;
                    if (iComponent != null && iComponent.Site != null)
                    {
                        IUtahSite utahSite = iComponent.Site as IUtahSite;
                        if (utahSite != null)
                        {
                            hmiObject = utahSite.HmiObject;
                        }
                    }
                }
            }

            return hmiObject;
        }

        /// <summary>
        /// Admin folders are hidden. Device and style folders start hidden and become visible only
        /// when the project's info pool has node info marking them as tree-visible. If the device
        /// proxy service is present, their source HMI type must also be valid on the device. Other
        /// folders, and every folder while Context is null, count as visible.
        /// </summary>
        private bool IsFolderVisible(IHmiFolder folder)
        {
            bool result = true;

            if (this.Context != null)
            {
                if (folder.FolderType == FolderTypes.AdminFolder ||
                    folder.FolderType == FolderTypes.DeviceFolder ||
                    folder.FolderType == FolderTypes.StyleFolder)
                {
                    result = false;
                }

                if (folder.FolderType == FolderTypes.DeviceFolder ||
                    folder.FolderType == FolderTypes.StyleFolder)
                {
                    IHmiProject hmiProject = Context.Project as IHmiProject;
                    if (hmiProject.ManagersInfoPool != null)
                    {
                        NodePoolInfo nodeInfo = hmiProject.ManagersInfoPool.GetNodeInfoFromInfoPool(folder, this.Context);
                        if (nodeInfo != null)
                        {
                            result = nodeInfo.IsTreeVisible;
                            if (result)
                            {
                                IDeviceProxyService dps = Context.GetService(typeof(IDeviceProxyService)) as IDeviceProxyService;
                                if (dps != null)
                                {
                                    result = dps.IsHmiTypeValidOnDevice(folder, folder.SourceHmiTypeFullName);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

		#endregion private methods

		#region private properties
 
		/// <summary>
		/// Lazy lookup of the manager for the text object type; a null result is looked up again
		/// next time.
		/// </summary>
		private IHmiObjects TextManager
		{
			get
			{
				if (textManager == null)
				{
					textManager = ManagerHost[TypeResolver.TextObject];
				}	
				return textManager;
			}
		}

        /// <summary>
        /// Lazy lookup of the manager for the UI text object type; a null result is looked up again
        /// next time.
        /// </summary>
        private IHmiObjects UITextManager
        {
            get 
            {
                if (uiTextManager == null)
                {
                    uiTextManager = ManagerHost[TypeResolver.UITextObject];
                }	
                return uiTextManager;
                
            }
        }

        /// <summary>
        /// One helper instance per snap-in, shared by all export and import runs.
        /// </summary>
        private ExpImpHelper ExpImpHelper
        {
            get
            {        
                if (expImpClass == null)
                {
                    expImpClass = new ExpImpHelper();
                }
                return expImpClass;
            }
        }
        #endregion private properties

        /// <summary>
        /// Returns null while Context is null; the lookup repeats on each read until a service is
        /// found.
        /// </summary>
        public INameService NameService
        {
            get
            {
                if (nameService == null &&
                    Context != null)
                {
                    nameService = Context.GetService(typeof(INameService)) as INameService;
                }
                return nameService;
            }
        }

        #region event handling

        /// <summary>
        /// Called if a device is in destroying mode. Refreshes the grids of all open text views.
        /// </summary>
        /// <param name="sender">object, send events</param>
        /// <param name="args">arg includes targeted device</param>
        private void OnDeviceDestroyed(object sender, HmiObjectEventArgs args)
        {
            // The device carried in args is not examined; entries in createdViews that are not a
            // TextView are skipped, and each TextView grid is refreshed with true.
            if (createdViews != null && createdViews.Count > 0)
            {
                foreach (string nodeId in createdViews.Keys)
                {
                    TextView view = createdViews[nodeId] as TextView;
                    if (view != null)
                    {
                        view.RefreshGrid(true);
                    }
                }
            }
        }

        #endregion event handling

        #endregion methods

    }
}
