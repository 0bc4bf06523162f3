/*
 * Decides whether a library master copy made of controller program objects can be handled, and
 * builds the display name and icon for a new master copy from the user's selection. The host
 * attaches a working context, and the icon service and fail-safe classifier are loaded from it on
 * first use. ProvideInitializerData checks the selection, declines fail-safe content, and then
 * hands off to one of five naming routines. The routine is chosen by how many filtered types and
 * objects were picked and whether they are folders. Those routines read localized type names
 * through a string cache that is kept per UI culture. A flag set there gates the later
 * post-process calls, which collect package containers from the controller target and switch that
 * target to an unspecific controller.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.Library;
    using Siemens.Automation.CommonServices.ReleaseManagement;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainObject;
    using Siemens.Automation.DomainObject.Library.Visitors;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.UI.Dpi;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.Debugging;
    using Siemens.Welrator.Lang.Model.Documents;
    using Siemens.Welrator.Lang.Model.OOP;
    using Siemens.Welrator.Lang.Toolbox;
    using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.Safety.Interfaces;

    /// <summary>
    /// Handles operations specific to CoreObjects that can be handled by the same way
    /// such as creating a MasterCopy or converting a MasterCopy.
    /// </summary>
    public class MasterCopyHandler :
        IDlc,
        IMasterCopyConvertSupport,
        IMasterCopyInitSupport,
        IMasterCopyPostProcessSupport,
        IRejectMasterCopyByTypeSupport
    {
        /// <summary>
        /// Stays null until IconService is first read. That happens only when MergeImageResources
        /// has two non-null images to combine.
        /// </summary>
        private IIconService m_IconService;

        /// <summary>
        /// Subtype that ProvideInitializerData passes to initializer.SetSubType for every selection
        /// it accepts. It is set before the name and icon are worked out.
        /// </summary>
        private const String s_IECPL = "IECPL";
        
        /// <summary>
        /// DLC identifier that the IconService property hands to DlcManager.Load.
        /// </summary>
        private const String s_IconServiceDLCId = "Siemens.Automation.CommonServices.IconService";
        
        /// <summary>
        /// Resource key for the generic plural label. It replaces a type name when the flattened
        /// objects mix types in a way the tag-table rule cannot reconcile.
        /// </summary>
        private const String s_IECPL_BLOCKS = "IECPL_BLOCKS";
        
        /// <summary>
        /// Resource key of a format template. Its first argument is the child type name and its
        /// second is the selected folder's own name.
        /// </summary>
        private const String s_FOLDER_CONTAINING_ITEMS = "FOLDER_CONTAINING_ITEMS";
        
        /// <summary>
        /// Resource key of a format template. Its first argument is the object or folder count and
        /// its second is the type name.
        /// </summary>
        private const String s_COPY_OF_N_ITEMS = "COPY_OF_N_ITEMS";
        
        /// <summary>
        /// Resource key of a format template. Its first argument is the type name of the folders'
        /// contents and its second is the number of selected folders.
        /// </summary>
        private const String s_MULTIPLE_FOLDERS = "MULTIPLE_FOLDERS";
        
        /// <summary>
        /// Resource key used unformatted as the whole name when the filtered types are not exactly
        /// one folder type plus one other type.
        /// </summary>
        private const String s_MULTIPLE_ELEMENTS_OF_DIFFERENT_TYPES = "MULTIPLE_ELEMENTS_OF_DIFFERENT_TYPES";
        
        /// <summary>
        /// Resource key of a format template that receives only the type name of the folder
        /// contents.
        /// </summary>
        private const String s_SINGLE_FOLDER = "SINGLE_FOLDER";

        /// <summary>
        /// Image resource used by GetGenericImageResourceFromCoreObject for any object whose type
        /// passes IsGenericBlockType.
        /// </summary>
        private const String s_ICO_IECPL_GenericBlock = "ICO_IECPL_GenericBlock";

        /// <summary>
        /// Image resource merged over the base icon for every multi-item name. It is also used
        /// alone when the selection mixes types.
        /// </summary>
        private const String s_ICO_IECPL_GenericMultiSelection = "ICO_IECPL_GenericMultiSelection";

        /// <summary>
        /// Recursion limit for GetFlatListOfCoreObjects. Folders met at depths 0 through 5 are
        /// opened, so objects down to depth 6 are collected. A folder met at depth 6 adds nothing
        /// to the list.
        /// </summary>
        private const Int32 s_MaxSearchDepth = 5;

        /// <summary>
        /// Cleared at the start of every ProvideInitializerData call and set only when the
        /// selection is accepted. IMasterCopyPostProcessSupport.GetAdditionalPackageContainers
        /// clears it after one use, while PostProcessContents leaves it set. PostProcessContents
        /// therefore acts only if it runs before that method within the same initialization.
        /// </summary>
        private Boolean m_ShouldRunPostProcessSupport;

        /// <summary>
        /// Matched as substrings with Contains, against type names in IsRelevantFolderType and
        /// against core subtypes in IsRelevantCoreObject. The order only affects how soon
        /// TextContainsStringFromList stops.
        /// </summary>
        private readonly IList<String> m_RelevantFolderNames = new List<String>()
        {
            "ProgramBlocksFolder",
            "ControllerTagsFolder",
            "ControllerDataTypeFolder",
            "WatchtablesFolder",
            "ExternalSourceFolder",
            "TechnologicalParamFolder",
        };

        /// <summary>
        /// Types that IsGenericBlockType checks with IsTypeOf. GetFilteredCoreTypes lets only one
        /// type from this group into its result, so a mix of code blocks and data blocks counts as
        /// a single type.
        /// </summary>
        private readonly IList<Type> m_GenericBlockTypes = new List<Type>()
        {
            typeof(CodeBlockData),
            typeof(DataBlockData),
        };

        /// <summary>
        /// Set by Attach or by the clone constructor and cleared by Detach. The lazy IconService
        /// and FailSafeClassifier properties dereference it when they need to load their service.
        /// </summary>
        private IWorkingContext m_WorkingContext;

        /// <summary>
        /// Contains the StringCache for the current CurrentUICulture LCID.
        /// The Key is the resourceTypeName from GetCachedString().
        /// The value is a Dictionary
        /// -> The Key is the resource name.
        /// -> The value is the resource string.
        /// </summary>
        private Int32 m_StringCacheLCID;
        /// <summary>
        /// Null until the first cache miss, and dropped whenever the current UI culture's LCID
        /// differs from m_StringCacheLCID. Because that field starts at 0, the first
        /// GetCachedString call stores the real LCID.
        /// </summary>
        private Dictionary<String, Dictionary<String, String>> m_StringCache;

        /// <summary>
        /// Loaded on first read of FailSafeClassifier. If the load yields null, the field stays
        /// null and every later read tries again.
        /// </summary>
        private IClassifier m_FailSafeClassifier;

        /// <summary>
        /// The handle to the iconservice.
        /// </summary>
        private IIconService IconService
        {
            // Loads the service once per instance. A clone starts with a null field and loads its
            // own service through its own working context.
            get
            {
                if (this.m_IconService == null)
                {
                    // Lazy initialization
                    this.m_IconService = (IIconService)this.m_WorkingContext.DlcManager.Load(s_IconServiceDLCId);
                }

                return this.m_IconService;
            }
        }

        private IClassifier FailSafeClassifier
        {
            // Casts whatever DlcManager.Load returns. A null result is handed on to IsForFailsafe,
            // which then treats the selection as not fail-safe.
            get
            {
                if (this.m_FailSafeClassifier == null)
                {
                    // Lazy initialization
                    this.m_FailSafeClassifier = (IClassifier)this.m_WorkingContext.DlcManager.Load("Siemens.Welrator.Safety.Tia.FClassifier.FailsafeClassifierService");
                }

                return this.m_FailSafeClassifier;
            }
        }


        /// <summary>
        /// Empty constructor
        /// </summary>
        public MasterCopyHandler()
        { }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="source">
        /// The instance to take the properties from.
        /// </param>
        /// <param name="workingContext">
        /// The instance to get the managers.
        /// </param>
        private MasterCopyHandler(MasterCopyHandler source, IWorkingContext workingContext)
        {
            // Only the working context is taken over. The source's string cache, post-process flag
            // and loaded services are not carried across, so the clone starts empty.
            this.m_WorkingContext = workingContext;
        }
        

        #region IDlc

        /// <summary>
        /// Put all the constructor code in the Attach() method of the DLC!
        /// This method is called by the dlcManager to attach to the working-context.
        /// The IWorkingContext interface gives access to the required managers.
        /// </summary>
        /// <param name="workingContext">
        /// The interface to inject the managers.
        /// </param>
        /// <returns>
        /// True if attach-operation was successful; otherwise false.
        /// </returns>
        Boolean IDlc.Attach(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The stored context is what the lazy IconService and FailSafeClassifier properties
            // later use to load their services.
            this.m_WorkingContext = workingContext;

            return true;
        }

        /// <summary>
        /// CanUnload
        /// </summary>
        PreDetachResults IDlc.CanUnload
        {
            get { return PreDetachResults.Disposable; }
        }

        /// <summary>
        /// The class name of the DLC.
        /// </summary>
        String IDlc.ClassName
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// Create a clone from this instance
        /// Put all the copy-constructor-code in the Clone() method of the DLC!
        /// </summary>
        /// <param name="workingContext">
        /// The working context to set it into the clone
        /// </param>
        /// <returns>
        /// The DLC clone
        /// </returns>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // Returns a fresh handler bound to the new context. Nothing except that context
            // reaches the clone.
            return new MasterCopyHandler(this, workingContext);
        }

        /// <summary>
        /// Detaches from the working context.
        /// </summary>
        void IDlc.Detach()
        {
            // Services that were already loaded stay cached after this. A property that still
            // needs to load its service would now dereference a null context.
            this.m_WorkingContext = null;
        }

        void IDlc.PostAttach()
        {
        }

        void IDlc.PreDetach()
        {
        }

        /// <summary>
        /// Gets the working context set by 'attach'.
        /// </summary>
        IWorkingContext IDlc.WorkingContext
        {
            get { return this.m_WorkingContext; }
        }

        #endregion IDlc


        #region IMasterCopyConvertSupport


        /// <summary>
        /// Determines whether the handler is responsible for handling the given library master copy.
        /// </summary>
        Boolean IMasterCopyConvertSupport.IsResponsible(IMasterCopy masterCopy)
        {
            if (masterCopy == null)
            {
                throw new ArgumentNullException("masterCopy");
            }

            // Materialized once, so the content is enumerated a single time for both the relevance
            // loop and the count check below.
            IList<ICoreObject> coreObjects = masterCopy.GetCoreObjectContent().ToList();
            
            // One object that fails IsRelevantCoreObject declines the whole master copy. For
            // example, a tag table plus one unsupported object gives false.
            foreach (ICoreObject coreObject in coreObjects)
            {
                if (!this.IsRelevantCoreObject(coreObject))
                {
                    return false;
                }
            }

            // Empty content skips the loop, so without this check it would reach true. Here it
            // gives false.
            if (coreObjects.Count < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts a library master copy.
        /// </summary>
        Boolean IMasterCopyConvertSupport.ConvertMasterCopy(IMasterCopy masterCopy, IMasterCopyConvertReinitializer masterCopyConvertReinitializer, out MultilingualText convertFailureMessage)
        {
            if (masterCopy == null)
            {
                throw new ArgumentNullException("masterCopy");
            }

            if (masterCopyConvertReinitializer == null)
            {
                throw new ArgumentNullException("masterCopyConvertReinitializer");
            }

            // Succeeds once the arguments are present. It leaves the master copy unchanged and
            // reports no failure text.
            convertFailureMessage = null;

            return true;
        }


        /// <summary>
        /// Gets additional package containers.
        /// </summary>
        IEnumerable<IPackageContainer> IMasterCopyConvertSupport.GetAdditionalPackageContainers(IMasterCopy masterCopy, IEnumerable<IPackageContainer> currentPackageContainers)
        {
            if (masterCopy == null)
            {
                throw new ArgumentNullException("masterCopy");
            }

            if (currentPackageContainers == null)
            {
                throw new ArgumentNullException("currentPackageContainers");
            }

            // Needs to refresh the device targets.
            IEnumerable<IPackageContainer> iecplPackageContainers = Enumerable.Empty<IPackageContainer>();

            // Only the first content object is used to find the controller target.
            ICoreObject selectionContent = masterCopy.GetCoreObjectContent()[0];
            
            // When no controller target is found, an empty sequence is returned and nothing is
            // changed.
            ICoreObject target = IecplUtilitiesFacade.Instance.GetControllerTarget(selectionContent);
            if (target != null)
            {
                // The containers are collected first, before the same target is switched to an
                // unspecific controller on the next line.
                iecplPackageContainers = LibraryTypeHelper.GetIecplPackageContainersFromTarget(target);
                LibraryTypeHelper.ChangeS7ControllerTargetToUnspecific(target);
            }

            return iecplPackageContainers;
        }
        
        #endregion IMasterCopyConvertSupport


        #region IMasterCopyInitSupport

        /// <summary>
        /// Returning false declines the selection, while null or empty arguments throw. On
        /// acceptance the method sets the subtype and then lets exactly one routine set the name
        /// and, where one is produced, the bitmap, and it returns that routine's true.
        /// </summary>
        Boolean IMasterCopyInitSupport.ProvideInitializerData(IMasterCopyInitializer initializer, ICollection<Object> selectedObjects, ICollection<String> selectedCoreTypeNames)
        {
            if (initializer == null)
            {
                throw new ArgumentNullException("initializer");
            }

            // An empty collection is reported with ArgumentNullException just like a null one.
            if (selectedObjects == null || (selectedObjects.Count == 0))
            {
                throw new ArgumentNullException("selectedObjects");
            }

            if (selectedCoreTypeNames == null || (selectedCoreTypeNames.Count == 0))
            {
                // The same rule applies to selectedCoreTypeNames: both null and empty throw
                // ArgumentNullException.
                throw new ArgumentNullException("selectedCoreTypeNames");
            }

            // --------------------

            this.m_ShouldRunPostProcessSupport = false;

            // --------------------

            IList<ICoreObject> flatListOfCoreObjects = null;
            // This runs only when some type name contains ControllerDataTypeFolder and is also a
            // relevant folder. The selection is flattened, and it is declined if any collected
            // object's type name starts with DocumentHandleData.FullName. The flat list is kept
            // for reuse by the folder routines below.
            if (selectedCoreTypeNames.Any(typeName => typeName.Contains("ControllerDataTypeFolder") && this.IsRelevantFolderType(typeName)))
            {
                // flat list for NVTs
                flatListOfCoreObjects = this.GetFlatListOfCoreObjects(selectedObjects.OfType<ICoreObject>().ToList());
                if (this.IsNVTCoreObjectAvailable(flatListOfCoreObjects))
                {
                    // not allowed
                    return false;
                }
            }

            // ------------------------------
            // Collect selectedCoreTypeNames

            IList<String> selectedCoreTypeNamesWithSubtype = new List<String>();
            foreach (String typeName in selectedCoreTypeNames)
            {
                // Handle workaround with the EAMTZTagTableData Default subtype
                String changedTypeName = typeName;
                // Example: EAMTZTagTableData.FullName + ".Default" becomes
                // EAMTZTagTableData.FullName, so it is checked and deduplicated as the plain tag
                // table type.
                if (typeName == EAMTZTagTableData.FullName + ".Default")
                {
                    changedTypeName = EAMTZTagTableData.FullName;
                }

                // Get only relevant folders, CoreObjects or not subcontroller types
                if (this.IsRelevantFolderType(changedTypeName) || this.IsRelevantCoreObjectType(changedTypeName))
                {
                    // Duplicates are dropped while first-seen order is kept. Later routines read
                    // element 0 of this list to decide whether the selection is a folder.
                    if (!selectedCoreTypeNamesWithSubtype.Contains(changedTypeName))
                    {
                        selectedCoreTypeNamesWithSubtype.Add(changedTypeName);
                    }
                }
                else
                {
                    return false;
                }
            }

            if (selectedCoreTypeNamesWithSubtype.Count < 1)
            {
                // No type or types contain no supported types.
                return false;
            }

            // --------------------
            // Get selected CoreObjects

            IList<IObjectTypeInfo> selectedCoreTypes = new List<IObjectTypeInfo>();

            // Only the ICoreObject items are examined, and other entries in selectedObjects are
            // ignored. If none are core objects, the count check below declines the selection.
            IList<ICoreObject> selectedCoreObjects = selectedObjects.OfType<ICoreObject>().ToList();
            foreach (ICoreObject coreObject in selectedCoreObjects)
            {
                if (!this.IsRelevantCoreObject(coreObject))
                {
                    return false;
                }

                IObjectTypeInfo coreType = coreObject.GetObjectType();
                // Distinct object types are collected in selection order. Element 0 is the type of
                // the first selected object, which CheckMainSubtypes and the tag-table test later
                // use.
                if (!selectedCoreTypes.Contains(coreType))
                {
                    selectedCoreTypes.Add(coreType);
                }
            }

            // Relevance checks come before this count test. An empty list passes the loop
            // untouched and is declined here.
            if (selectedCoreObjects.Count < 1)
            {
                // No core objects selected
                return false;
            }

            // The post-process flag is set only once the selection passes the relevance checks
            // and the fail-safe check.
            if (this.IsForFailsafe(selectedCoreObjects))
            {
                // not allowed
                return false;
            }

            this.m_ShouldRunPostProcessSupport = true;

            // --------------------

            initializer.SetSubType(s_IECPL);

            // Code and data block types collapse to one entry, and a trailing ".Safety" is removed
            // from type names with duplicates dropped. For example, a code block plus a data block
            // gives one filtered type and goes down the one-type branches.
            IList<IObjectTypeInfo> filteredCoreTypes = this.GetFilteredCoreTypes(selectedCoreTypes);
            selectedCoreTypeNamesWithSubtype = this.GetFilteredCoreTypesNamesWithSubtype(selectedCoreTypeNamesWithSubtype);

            // One filtered type with one object goes to the single folder or single object
            // routine. One filtered type with several objects goes to the multiple folders or
            // multiple objects routine. Anything else goes to the multiple types routine. The
            // folder test uses the first filtered type name.
            if (filteredCoreTypes.Count == 1)
            {
                if (selectedCoreObjects.Count == 1)
                {
                    if (this.IsFolderType(selectedCoreTypeNamesWithSubtype[0]))
                    {
                        // The flat list built for the data-type folder check is reused when it
                        // exists. Otherwise the selected objects are flattened now.
                        return this.ProvideInitializerDataForOneFolder(initializer, selectedCoreTypes, selectedCoreTypeNamesWithSubtype, selectedCoreObjects, flatListOfCoreObjects ?? this.GetFlatListOfCoreObjects(selectedCoreObjects));
                    }

                    return this.ProvideInitializerDataForOneObject(initializer, selectedCoreTypes, selectedCoreTypeNamesWithSubtype, selectedCoreObjects);
                }
                
                if (this.IsFolderType(selectedCoreTypeNamesWithSubtype[0]))
                {
                    return this.ProvideInitializerDataForMultipleFolders(initializer, selectedCoreTypes, selectedCoreTypeNamesWithSubtype, selectedCoreObjects, flatListOfCoreObjects ?? this.GetFlatListOfCoreObjects(selectedCoreObjects));
                }

                return this.ProvideInitializerDataForMultipleObjectsOfOneType(initializer, selectedCoreTypes, selectedCoreTypeNamesWithSubtype, selectedCoreObjects);
            }
            
            return this.ProvideInitializerDataForMultipleObjectsOfMultipleTypes(initializer, selectedCoreTypes, selectedCoreTypeNamesWithSubtype, selectedCoreObjects, flatListOfCoreObjects ?? this.GetFlatListOfCoreObjects(selectedCoreObjects), filteredCoreTypes);
        }

        /// <summary>
        /// The dispatcher only sends exactly one object of one type here. The count checks throw if
        /// another caller breaks that precondition.
        /// </summary>
        private Boolean ProvideInitializerDataForOneObject(IMasterCopyInitializer initializer, IList<IObjectTypeInfo> selectedCoreTypes, IList<String> selectedCoreTypeNamesWithSubtype, IList<ICoreObject> selectedCoreObjects)
        {
            if (selectedCoreTypes.Count != 1)
            {
                throw new ArgumentOutOfRangeException("selectedCoreTypes", "Expected excactly one core type.");
            }

            if (selectedCoreTypeNamesWithSubtype.Count != 1)
            {
                throw new ArgumentOutOfRangeException("selectedCoreTypeNamesWithSubtype", "Expected excactly one typeName.");
            }

            if (selectedCoreObjects.Count != 1)
            {
                throw new ArgumentException("Expected excactly one coreObject.");
            }

            // --------------------
            // Get name and icon

            String name = null;
            Bitmap bitmapImage = null;

            // The object's special-name property wins over GetName when it holds a non-empty
            // string.
            name = this.GetLocalizedNameFromCoreObject(selectedCoreObjects[0]);
            initializer.SetName(name);

            bitmapImage = this.GetBitmapFromCoreObject(selectedCoreObjects[0]);
            if (bitmapImage != null)
            {
                initializer.SetBitmapImage(bitmapImage);
            }

            return true;
        }

        /// <summary>
        /// The name depends on how many non-folder objects the folder holds within the search
        /// depth. With none, the folder's own name and icon are used. With one, that object's
        /// singular type name and icon are used. With more, a shared plural type name or the
        /// generic label is used.
        /// </summary>
        private Boolean ProvideInitializerDataForOneFolder(IMasterCopyInitializer initializer, IList<IObjectTypeInfo> selectedCoreTypes, IList<String> selectedCoreTypeNamesWithSubtype, IList<ICoreObject> selectedCoreObjects, IList<ICoreObject> flatListOfCoreObjects)
        {
            if (selectedCoreTypes.Count != 1)
            {
                throw new ArgumentOutOfRangeException("selectedCoreTypes", "Expected excactly one core type.");
            }

            if (selectedCoreTypeNamesWithSubtype.Count != 1)
            {
                throw new ArgumentException("Expected excactly one typeName.");
            }

            if (selectedCoreObjects.Count != 1)
            {
                throw new ArgumentException("Expected excactly one coreObject.");
            }

            // --------------------
            // Get name and icon

            // Example Name "Folder containing 3 progam blocks"
            String name = null;
            Bitmap bitmapImage = null;

            String parentFolderName = this.GetLocalizedNameFromCoreObject(selectedCoreObjects[0]);
            // Zero means the folder and its subfolders, down to the depth limit, hold only
            // folders.
            if (flatListOfCoreObjects.Count == 0)
            {
                // List folder is flat, use this name and icon
                name = parentFolderName;
                bitmapImage = this.GetBitmapFromCoreObject(selectedCoreObjects[0]);
            }
            else if (flatListOfCoreObjects.Count == 1)
            {
                // Only one item found use this name and icon
                String childName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[0], false);

                // The child's singular type name and the folder's own name fill the template, in
                // that order.
                String templateName = this.GetCachedString(this.GetType().FullName, s_FOLDER_CONTAINING_ITEMS);
                name = String.Format(templateName, childName, parentFolderName);

                ImageResource multiSelectionIcon = new ImageResource(Assembly.GetExecutingAssembly(), this.GetType().FullName, s_ICO_IECPL_GenericMultiSelection);
                // The child's icon is the base image, and the multi-selection icon is laid over it
                // by the icon service.
                ImageResource childIcon = this.GetImageResourceFromCoreObject(flatListOfCoreObjects[0]);
                ImageResource mergedImage = this.MergeImageResources(childIcon, multiSelectionIcon);
                if (mergedImage != null)
                {
                    bitmapImage = mergedImage.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16), 0));
                }
            }
            else
            {
                // The plural type name and icon of the first collected object are the starting
                // guess. The loop below compares every later object with the current guess.
                String parentName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[0], true);
                ImageResource imageResource = this.GetImageResourceFromCoreObject(flatListOfCoreObjects[0]);

                Int32 i = 1;
                Boolean foundDifferentType = false;
                while (!foundDifferentType && i < flatListOfCoreObjects.Count)
                {
                    String tempChildName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[i], true);

                    // Example: objects A, A, B, where B is not a tag table. At index 2 the names
                    // differ, so the name and icon are cleared and the loop stops, and the generic
                    // fallback below applies. A tag table with a non-Default subtype instead
                    // replaces the guess and scanning goes on. A Default tag table is skipped.
                    if (tempChildName != parentName)
                    {
                        // With exception of Tags, do not mix types. Take generic values instead
                        IObjectTypeInfo tempType = flatListOfCoreObjects[i].GetObjectType();
                        if (tempType.FullName == EAMTZTagTableData.FullName)
                        {
                            String subType = flatListOfCoreObjects[i].GetCoreSubtype();
                            if (subType != "Default")
                            {
                                parentName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[i], true);
                                imageResource = this.GetImageResourceFromCoreObject(flatListOfCoreObjects[i]);
                            }
                        }
                        else
                        {
                            parentName = null;
                            imageResource = null;
                            foundDifferentType = true;
                        }
                    }

                    i++;
                }

                // The fallback uses the generic plural label with an icon derived from the first
                // object. That icon is the generic block icon when the object is a code or data
                // block, and the object's own icon otherwise.
                if (parentName == null)
                {
                    parentName = this.GetCachedString(this.GetType().FullName, s_IECPL_BLOCKS);
                    imageResource = this.GetGenericImageResourceFromCoreObject(flatListOfCoreObjects[0]);
                }

                String templateName = this.GetCachedString(this.GetType().FullName, s_FOLDER_CONTAINING_ITEMS);
                name = String.Format(templateName, parentName, parentFolderName);

                ImageResource multiSelectionIcon = new ImageResource(Assembly.GetExecutingAssembly(), this.GetType().FullName, s_ICO_IECPL_GenericMultiSelection);
                ImageResource mergedImage = this.MergeImageResources(imageResource, multiSelectionIcon);
                if (mergedImage != null)
                {
                    bitmapImage = mergedImage.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16), 0));
                }
            }

            // The name is set even if it came out empty. The bitmap is set only when one was
            // produced.
            initializer.SetName(name);
            if (bitmapImage != null)
            {
                initializer.SetBitmapImage(bitmapImage);
            }

            return true;
        }

        /// <summary>
        /// The name is the object count with a type name. That type name comes from a
        /// representative object when one filtered name remains, from the first object when
        /// CheckMainSubtypes accepts the mix of subtypes, and otherwise from the generic label.
        /// </summary>
        private Boolean ProvideInitializerDataForMultipleObjectsOfOneType(IMasterCopyInitializer initializer, IList<IObjectTypeInfo> selectedCoreTypes, IList<String> selectedCoreTypeNamesWithSubtype, IList<ICoreObject> selectedCoreObjects)
        {
            // --------------------
            // Get name and icon

            // Example Name "Copy of 3 EPLAN device tags"
            String name = null;
            Bitmap bitmapImage = null;
            String typeName = null;
            ImageResource imageResource = null;

            if (selectedCoreTypeNamesWithSubtype.Count == 1)
            {
                ICoreObject coreObject = null;
                
                // For tag tables, GetFirstNotDefaultTagTableCoreObject picks the first tag table
                // whose subtype is null or empty. If it finds none, the loop below chooses
                // instead.
                if (selectedCoreTypes[0].FullName == EAMTZTagTableData.FullName)
                {
                    // A TagTable is a special boy. However this case should not happen.
                    // If it does happen the first not default one is used.
                    coreObject = this.GetFirstNotDefaultTagTableCoreObject(selectedCoreObjects);
                }

                // Take the first one by default
                if (coreObject == null)
                {
                    // The first non-null object that IsFailSafe does not mark is chosen. If every
                    // object is marked, the type name and icon stay null. The template then gets a
                    // null type name, which String.Format renders as empty, and no bitmap is set
                    // because the merge returns the null base.
                    foreach (ICoreObject tempCoreObject in selectedCoreObjects)
                    {
                        if ((tempCoreObject != null) && !this.IsFailSafe(tempCoreObject))
                        {
                            coreObject = tempCoreObject;
                            break;
                        }
                    }
                }

                if (coreObject != null)
                {
                    typeName = this.GetLocalizedTypeNameFromCoreObject(coreObject, true);
                    imageResource = this.GetImageResourceFromCoreObject(coreObject);
                }
            }
            else if (this.CheckMainSubtypes(selectedCoreTypes[0], selectedCoreTypeNamesWithSubtype))
            {
                // Mixed subtypes
                typeName = this.GetLocalizedTypeNameFromCoreObject(selectedCoreObjects[0], true);

                // Technological data blocks use the icon from
                // GetGenericImageResourceFromCoreObject for the first object, not that of a chosen
                // non-fail-safe object.
                if (selectedCoreTypes[0].FullName == TechnologicalDataBlockData.FullName)
                {
                    // Special handling for TOs
                    imageResource = this.GetGenericImageResourceFromCoreObject(selectedCoreObjects[0]);
                }
                else
                {
                    // Find the the first element which is not FAILSAFE..
                    ICoreObject coreObject = null;
                    foreach (ICoreObject tempCoreObject in selectedCoreObjects)
                    {
                        if ((tempCoreObject != null) && !this.IsFailSafe(tempCoreObject))
                        {
                            coreObject = tempCoreObject;
                            break;
                        }
                    }

                    // .. and use its Icon. This is what we get from the default selection algorithm.
                    if (coreObject != null)
                    {
                        imageResource = this.GetImageResourceFromCoreObject(coreObject);
                    }
                }
            }
            else
            {
                // Any other mix of subtypes falls back to the generic plural label and the generic
                // icon derived from the first object.
                typeName = this.GetCachedString(this.GetType().FullName, s_IECPL_BLOCKS);
                imageResource = this.GetGenericImageResourceFromCoreObject(selectedCoreObjects[0]);
            }

            String templateName = this.GetCachedString(this.GetType().FullName, s_COPY_OF_N_ITEMS);
            // Example: three selected objects give the template the arguments 3 and the type name.
            // The count is that of all selected core objects, including fail-safe ones skipped
            // when choosing the representative.
            name = String.Format(templateName, selectedCoreObjects.Count, typeName);
            initializer.SetName(name);

            // Override Icon with a copy_of icon
            ImageResource multiSelectionIcon = new ImageResource(Assembly.GetExecutingAssembly(), this.GetType().FullName, s_ICO_IECPL_GenericMultiSelection);
            ImageResource mergedImage = this.MergeImageResources(imageResource, multiSelectionIcon);
            if (mergedImage != null)
            {
                bitmapImage = mergedImage.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16), 0));
            }

            if (bitmapImage != null)
            {
                initializer.SetBitmapImage(bitmapImage);
            }

            return true;
        }

        /// <summary>
        /// With no objects inside, the name counts the folders and uses the first folder's plural
        /// type name. Otherwise the folder contents decide the type name, through the same scan and
        /// tag-table rule as the single-folder routine, and the template receives that name and the
        /// folder count.
        /// </summary>
        private Boolean ProvideInitializerDataForMultipleFolders(IMasterCopyInitializer initializer, IList<IObjectTypeInfo> selectedCoreTypes, IList<String> selectedCoreTypeNamesWithSubtype, IList<ICoreObject> selectedCoreObjects, IList<ICoreObject> flatListOfCoreObjects)
        {
            if (selectedCoreTypes.Count != 1)
            {
                throw new ArgumentOutOfRangeException("selectedCoreTypes", "Expected excactly one core type.");
            }

            // --------------------
            // Get name and icon

            // Example Name "Copy of 3 folders containing 1 variable table"
            String name = null;
            Bitmap bitmapImage = null;
            ImageResource imageResource = null;

            if (flatListOfCoreObjects.Count == 0)
            {
                // Only folders at toplevel
                String parentName = this.GetLocalizedTypeNameFromCoreObject(selectedCoreObjects[0], true);
                
                String templateName = this.GetCachedString(this.GetType().FullName, s_COPY_OF_N_ITEMS);
                // Example: three empty folders give the template the arguments 3 and the plural
                // type name of the first folder, and the first folder's icon is used as the base.
                name = String.Format(templateName, selectedCoreObjects.Count, parentName);
                imageResource = this.GetImageResourceFromCoreObject(selectedCoreObjects[0]);
            }
            else
            {
                // parentCoreObjects.Count == 1 first folder is relevant
                String parentName = null;

                if (flatListOfCoreObjects.Count == 1)
                {
                    // A single object across all folders uses its singular type name and its icon.
                    parentName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[0], false);
                    imageResource = this.GetImageResourceFromCoreObject(flatListOfCoreObjects[0]);
                }
                else
                {
                    parentName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[0], true);
                    imageResource = this.GetImageResourceFromCoreObject(flatListOfCoreObjects[0]);

                    Int32 i = 1;
                    Boolean foundDifferentType = false;
                    // The next differing plural type name either updates the guess, for a
                    // non-Default tag table, or ends the scan and leads to the generic label. This
                    // is the same rule as in the single-folder routine.
                    while (!foundDifferentType && i < flatListOfCoreObjects.Count)
                    {
                        String tempName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[i], true);

                        if (tempName != parentName)
                        {
                            // With exception of Tags, do not mix types. Take generic values instead
                            IObjectTypeInfo tempType = flatListOfCoreObjects[i].GetObjectType();
                            if (tempType.FullName == EAMTZTagTableData.FullName)
                            {
                                String subType = flatListOfCoreObjects[i].GetCoreSubtype();
                                if (subType != "Default")
                                {
                                    parentName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[i], true);
                                    imageResource = this.GetImageResourceFromCoreObject(flatListOfCoreObjects[i]);
                                }
                            }
                            else
                            {
                                parentName = null;
                                imageResource = null;
                                foundDifferentType = true;
                            }
                        }

                        i++;
                    }

                    if (parentName == null)
                    {
                        parentName = this.GetCachedString(this.GetType().FullName, s_IECPL_BLOCKS);
                        imageResource = this.GetGenericImageResourceFromCoreObject(flatListOfCoreObjects[0]);
                    }
                }

                String templateName = this.GetCachedString(this.GetType().FullName, s_MULTIPLE_FOLDERS);
                // The arguments are the type name of the contents and then the number of selected
                // folders, not the number of objects found inside them.
                name = String.Format(templateName, parentName, selectedCoreObjects.Count);
            }

            initializer.SetName(name);

            // Override Icon with a copy_of icon
            ImageResource multiSelectionIcon = new ImageResource(Assembly.GetExecutingAssembly(), this.GetType().FullName, s_ICO_IECPL_GenericMultiSelection);
            ImageResource mergedImage = this.MergeImageResources(imageResource, multiSelectionIcon);
            if (mergedImage != null)
            {
                bitmapImage = mergedImage.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16), 0));
            }

            if (bitmapImage != null)
            {
                initializer.SetBitmapImage(bitmapImage);
            }

            return true;
        }

        /// <summary>
        /// One result is a generic mixed-types label with the plain multi-selection icon. The other
        /// is a single-folder style name, which is used only when the filtered types are exactly
        /// one folder type plus one other type.
        /// </summary>
        private Boolean ProvideInitializerDataForMultipleObjectsOfMultipleTypes(IMasterCopyInitializer initializer, IList<IObjectTypeInfo> selectedCoreTypes, IList<String> selectedCoreTypeNamesWithSubtype, IList<ICoreObject> selectedCoreObjects, IList<ICoreObject> flatListOfCoreObjects, IList<IObjectTypeInfo> filteredCoreTypes)
        {
            // --------------------
            // Get name and icon

            // Example Name "Copy of 3 gameboards and tagtables"
            String name = null;
            Bitmap bitmapImage = null;

            // Check it this is a folder with folders.
            // In this case only one descriptive resource name should returned.
            Boolean mixedTypes = true;
            // Trace for folder type plus code block type: after the first type, mixedTypes is
            // !(true && false), which is true. After the second it is !(true && true), which is
            // false. Two non-folder types stay mixed, and so does any count other than two.
            if (filteredCoreTypes.Count == 2)
            {
                Boolean foundFolderTyp = false;
                Boolean foundOtherTyp = false;

                foreach (IObjectTypeInfo coreType in filteredCoreTypes)
                {
                    if (coreType.IsTypeOf(typeof(FolderData)))
                    {
                        foundFolderTyp = true;
                    }
                    else
                    {
                        foundOtherTyp = true;
                    }

                    mixedTypes = !(foundFolderTyp && foundOtherTyp);
                }
            }

            if (mixedTypes)
            {
                // The mixed-types label is used as is, with no count or type name formatted into
                // it, and the multi-selection icon is not merged with any object icon.
                name = this.GetCachedString(this.GetType().FullName, s_MULTIPLE_ELEMENTS_OF_DIFFERENT_TYPES);

                ImageResource multiSelectionIcon = new ImageResource(Assembly.GetExecutingAssembly(), this.GetType().FullName, s_ICO_IECPL_GenericMultiSelection);
                if (multiSelectionIcon != null)
                {
                    bitmapImage = multiSelectionIcon.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16), 0));
                }
            }
            else
            {
                String parentName = null;
                ImageResource imageResource = null;

                // One collected object gives its singular type name. More objects go through the
                // same comparison scan and generic fallback as the folder routines.
                if (flatListOfCoreObjects.Count == 1)
                {
                    parentName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[0], false);
                    imageResource = this.GetImageResourceFromCoreObject(flatListOfCoreObjects[0]);
                }
                else
                {
                    parentName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[0], true);
                    imageResource = this.GetImageResourceFromCoreObject(flatListOfCoreObjects[0]);

                    Int32 i = 1;
                    Boolean foundDifferentType = false;
                    while (!foundDifferentType && i < flatListOfCoreObjects.Count)
                    {
                        String tempName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[i], true);

                        if (tempName != parentName)
                        {
                            // With exception of Tags, do not mix types. Take generic values instead
                            IObjectTypeInfo tempType = flatListOfCoreObjects[i].GetObjectType();
                            if (tempType.FullName == EAMTZTagTableData.FullName)
                            {
                                String subType = flatListOfCoreObjects[i].GetCoreSubtype();
                                if (subType != "Default")
                                {
                                    parentName = this.GetLocalizedTypeNameFromCoreObject(flatListOfCoreObjects[i], true);
                                    imageResource = this.GetImageResourceFromCoreObject(flatListOfCoreObjects[i]);
                                }
                            }
                            else
                            {
                                parentName = null;
                                imageResource = null;
                                foundDifferentType = true;
                            }
                        }

                        i++;
                    }

                    if (parentName == null)
                    {
                        parentName = this.GetCachedString(this.GetType().FullName, s_IECPL_BLOCKS);
                        imageResource = this.GetGenericImageResourceFromCoreObject(flatListOfCoreObjects[0]);
                    }
                }

                String templateName = this.GetCachedString(this.GetType().FullName, s_SINGLE_FOLDER);
                // Only the type name fills this template, so neither the folder's name nor the
                // number of objects appears.
                name = String.Format(templateName, parentName);

                ImageResource multiSelectionIcon = new ImageResource(Assembly.GetExecutingAssembly(), this.GetType().FullName, s_ICO_IECPL_GenericMultiSelection);
                ImageResource mergedImage = this.MergeImageResources(imageResource, multiSelectionIcon);
                if (mergedImage != null)
                {
                    bitmapImage = mergedImage.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16), 0));
                }
            }

            initializer.SetName(name);

            if (bitmapImage != null)
            {
                initializer.SetBitmapImage(bitmapImage);
            }

            return true;
        }
        
        /// <summary>
        /// Removes a trailing ".Safety" as one whole suffix and drops the duplicates this creates.
        /// Example: "X.Safety" and "X" both become "X". A name that contains ".Safety" anywhere
        /// else is kept unchanged.
        /// </summary>
        private IList<String> GetFilteredCoreTypesNamesWithSubtype(IList<String> selectedCoreTypeNamesWithSubtype)
        {
            // Create new List
            IList<String> filteredCoreTypeNamesWithSubtype = new List<String>();
            foreach (String typeName in selectedCoreTypeNamesWithSubtype)
            {
                String newTypeName = null;

                if (typeName.Contains(".Safety"))
                {
                    // The ".Safety" suffix is removed as one whole suffix.
                    newTypeName = typeName.EndsWith(".Safety") ? typeName.Substring(0, typeName.Length - ".Safety".Length) : typeName;
                }
                else
                {
                    newTypeName = typeName;
                }

                if (!filteredCoreTypeNamesWithSubtype.Contains(newTypeName))
                {
                    filteredCoreTypeNamesWithSubtype.Add(newTypeName);
                }
            }

            return filteredCoreTypeNamesWithSubtype;
        }
        
        private Boolean IsRelevantFolderType(String typeName)
        {
            // Both conditions must hold. The name must start with FolderData.FullName and contain
            // one of the m_RelevantFolderNames, such as ProgramBlocksFolder.
            return typeName.StartsWith(FolderData.FullName) &&
                this.TextContainsStringFromList(typeName, this.m_RelevantFolderNames);
        }

        private Boolean IsRelevantCoreObjectType(String typeName)
        {
            // Supported types
            return typeName.StartsWith(CodeBlockData.FullName) || // Includes OBs (subtypes), FCs, and FBs.
                typeName.StartsWith(DataBlockData.FullName) || // Includes IDBs and DBs.
                typeName.Equals(EAMTZTagData.FullName) ||
                typeName.StartsWith(EAMTZTagTableData.FullName) || // Includes SymbolTables
                typeName.StartsWith(UserTypeData.FullName) || // No contains because the UDTs do not have subtypes.
                typeName.Equals(VarTableData.FullName) ||
                typeName.StartsWith(TechnologicalDataBlockData.FullName) || // IncludesInstanceDB..
                typeName.Equals(UserTextRangeListData.FullName) ||
                typeName.Equals(UserTextRangeData.FullName) ||
                typeName.Equals(WelratorConstantTagData.FullName) ||
                typeName.StartsWith(ExternalSourceData.FullName) ||
                typeName.StartsWith(ClassData.FullName);
        }

        /// <summary>
        /// The object-based counterpart of the type-name checks. Most tests use IsTypeOf, while
        /// tags, variable tables and text lists need an exact full name. An object of any type also
        /// qualifies when its core subtype contains a relevant folder name.
        /// </summary>
        private Boolean IsRelevantCoreObject(ICoreObject coreObject)
        {
            Boolean result = false;

            IObjectTypeInfo objectTypeInfo = coreObject.GetObjectType();
            if (this.IsGenericBlockType(objectTypeInfo) ||
                objectTypeInfo.FullName.Equals(EAMTZTagData.FullName) ||
                objectTypeInfo.IsTypeOf(EAMTZTagTableData.FullName) || // Includes SymbolTables
                objectTypeInfo.IsTypeOf(typeof(UserTypeData)) ||
                objectTypeInfo.FullName.Equals(VarTableData.FullName) ||
                objectTypeInfo.IsTypeOf(typeof(TechnologicalDataBlockData)) ||
                objectTypeInfo.FullName.Equals(UserTextRangeListData.FullName) ||
                objectTypeInfo.FullName.Equals(UserTextRangeData.FullName) ||
                this.TextContainsStringFromList(coreObject.GetCoreSubtype(), this.m_RelevantFolderNames) ||
                objectTypeInfo.IsTypeOf(typeof(WelratorConstantTagData)) ||
                objectTypeInfo.IsTypeOf(typeof(ExternalSourceData)) ||
                objectTypeInfo.IsTypeOf(typeof(ClassData)))
            {
                result = true;
            }

            return result;
        }

        private Boolean IsGenericBlockType(IObjectTypeInfo objectTypeInfo)
        {
            Boolean result = false;

            Int32 index = 0;
            // The scan stops at the first entry that IsTypeOf accepts. An object matching either
            // entry counts as a generic block.
            while (!result && index < this.m_GenericBlockTypes.Count)
            {
                Type type = this.m_GenericBlockTypes[index];
                if (objectTypeInfo.IsTypeOf(type))
                {
                    result = true;
                }

                index++;
            }

            return result;
        }

        private Boolean IsFolderType(String typeName)
        {
            // A prefix test only. Unlike IsRelevantFolderType, it accepts folders of any kind.
            return typeName.StartsWith(FolderData.FullName);
        }

        private Boolean IsNVTCoreObjectAvailable(IList<ICoreObject> coreObjects)
        {
            // True if any object's type name starts with DocumentHandleData.FullName. An empty
            // list gives false.
            return coreObjects.Any(x => x.GetObjectType().FullName.StartsWith(DocumentHandleData.FullName));
        }

        /// <summary>
        /// Keeps first occurrences in order and drops duplicates. After one generic block type has
        /// been added, any later generic block type is skipped. Example: code block, tag table,
        /// data block gives code block and tag table.
        /// </summary>
        private IList<IObjectTypeInfo> GetFilteredCoreTypes(IList<IObjectTypeInfo> coreTypes)
        {
            IList<IObjectTypeInfo> filteredCoreTypes = new List<IObjectTypeInfo>();

            foreach (IObjectTypeInfo coreType in coreTypes)
            {
                if (!filteredCoreTypes.Contains(coreType))
                {
                    Boolean shouldAdd = true;
                    if (this.IsGenericBlockType(coreType))
                    {
                        // Code and Data Blocks should be generic => allowed to add only once
                        for (Int32 index = 0; shouldAdd && index < filteredCoreTypes.Count; index++)
                        {
                            IObjectTypeInfo filteredCoreType = filteredCoreTypes[index];
                            if (this.IsGenericBlockType(filteredCoreType))
                            {
                                shouldAdd = false;
                            }
                        }
                    }

                    if (shouldAdd)
                    {
                        filteredCoreTypes.Add(coreType);
                    }
                }
            }

            return filteredCoreTypes;
        }

        /// <summary>
        /// Walks depth-first and keeps order. Folders are replaced by their contents and never
        /// appear in the result. Children come from the AggregatedElements link with duplicates
        /// allowed, so a child linked twice appears twice.
        /// </summary>
        private IList<ICoreObject> GetFlatListOfCoreObjects(IList<ICoreObject> coreObjects, Int32 depth = 0)
        {
            List<ICoreObject> flatListOfCoreObjects = new List<ICoreObject>();

            for (Int32 i = 0; i < coreObjects.Count; i++)
            {
                ICoreObject coreObject = coreObjects[i];
                if (coreObject.IsTypeOf(typeof(FolderData)))
                {
                    if (depth <= s_MaxSearchDepth)
                    {
                        // The linked collection is disposed when this block ends, after its
                        // children have been copied into a separate list for the recursive call.
                        using (ICoreObjectCollection linkedCoreObjects = coreObject.GetLinkedObjects(FolderData.AggregatedElements, GetLinkedObjectsFlags.ExistenceOfLink | GetLinkedObjectsFlags.AllowDuplicates))
                        {
                            IList<ICoreObject> childs = new List<ICoreObject>();
                            foreach (ICoreObject childCoreObject in linkedCoreObjects)
                            {
                                childs.Add(childCoreObject);
                            }
                            flatListOfCoreObjects.AddRange(this.GetFlatListOfCoreObjects(childs, depth + 1));
                        }
                    }
                }
                else
                {
                    flatListOfCoreObjects.Add(coreObject);
                }
            }

            return flatListOfCoreObjects;
        }

        /// <summary>
        /// True only if every name matches a rule for the given type. For CodeBlockData a name must
        /// start with the OB or FB.TO prefix, for TechnologicalDataBlockData it must start with the
        /// DB.TO prefix, and for EAMTZTagTableData any name passes. An empty name list gives true.
        /// </summary>
        private Boolean CheckMainSubtypes(IObjectTypeInfo typeInfo, IList<String> typeNames)
        {
            Boolean sameSuperClass = true;

            Int32 index = 0;
            while (sameSuperClass && index < typeNames.Count)
            {
                // Example: with CodeBlockData, the names CodeBlockData.FullName + ".OB.A" and +
                // ".FB.TO.B" pass. One more name without either prefix sets the result to false
                // and ends the loop.
                if (!((typeInfo.FullName == CodeBlockData.FullName) && typeNames[index].StartsWith(CodeBlockData.FullName + ".OB.")) &&
                    !((typeInfo.FullName == CodeBlockData.FullName) && typeNames[index].StartsWith(CodeBlockData.FullName + ".FB.TO.")) &&
                    !((typeInfo.FullName == TechnologicalDataBlockData.FullName) && typeNames[index].StartsWith(TechnologicalDataBlockData.FullName + ".DB.TO.")) &&
                    !(typeInfo.FullName == EAMTZTagTableData.FullName))
                {
                    sameSuperClass = false;
                }

                index++;
            }

            return sameSuperClass;
        }

        /// <summary>
        /// Works in three tiers, with an empty result moving on to the next. The first is the
        /// browsable type's localized name. The second is a subtype resource
        /// "$this.&lt;subtype&gt;.PluralName" or "SingularName". The last is "$this.PluralName" or
        /// "$this.SingularName". Resources are read from this assembly under the object type's full
        /// name.
        /// </summary>
        private String GetLocalizedTypeNameFromCoreObject(ICoreObject coreObject, Boolean plural)
        {
            String localizedTypeNameFromCoreObject = null;

            IServiceProvider serviceProvider = coreObject as IServiceProvider;
            if (serviceProvider != null)
            {
                IBrowsable browsableObject = serviceProvider.GetService(typeof(IBrowsable)) as IBrowsable;
                if (browsableObject != null)
                {
                    IBrowsableTypeInfo browsableTypeInfo = browsableObject.GetBrowsableType();
                    if (browsableTypeInfo != null)
                    {
                        MultiLanguageString type = browsableTypeInfo.GetLocalizedTypeName(plural);
                        if (type != null)
                        {
                            localizedTypeNameFromCoreObject = type.ToString();
                        }
                    }
                }
            }

            // If the TypeName could not be queried for whatever reason
            // try it directly from the resources
            if (String.IsNullOrEmpty(localizedTypeNameFromCoreObject))
            {
                String resourceName;
                String resourceTypeName = coreObject.GetObjectType().FullName;

                // Find subtype dependent resource otherwise take normal name.
                String subtype = this.GetAttribute<String>(coreObject, typeof(ICoreAttributes), "Subtype");
                if (!String.IsNullOrEmpty(subtype))
                {
                    // Example: subtype "S" with plural true gives the resource name
                    // "$this.S.PluralName".
                    resourceName = "$this." + subtype + "." + (plural ? "PluralName" : "SingularName");
                    localizedTypeNameFromCoreObject = this.GetCachedString(resourceTypeName, resourceName);
                }
            }

            if (String.IsNullOrEmpty(localizedTypeNameFromCoreObject))
            {
                String resourceName = plural ? "$this.PluralName" : "$this.SingularName";
                String resourceTypeName = coreObject.GetObjectType().FullName;
                localizedTypeNameFromCoreObject = this.GetCachedString(resourceTypeName, resourceName);
            }

            return localizedTypeNameFromCoreObject;
        }

        /// <summary>
        /// Starts from GetName. A non-empty string in the property that the browsable type names as
        /// its name attribute overrides it.
        /// </summary>
        private String GetLocalizedNameFromCoreObject(ICoreObject coreObject)
        {
            String name = coreObject.GetName();

            IServiceProvider serviceProvider = coreObject as IServiceProvider;

            // Some core objects can have a custom name attribute with special name instead of Name.
            if (serviceProvider != null)
            {
                IBrowsable objBrowsable = serviceProvider.GetService(typeof(IBrowsable)) as IBrowsable;
                if (objBrowsable != null)
                {
                    IBrowsableTypeInfo brwsType = objBrowsable.GetBrowsableType();
                    IPropertyContainer propContainer = serviceProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;

                    if (propContainer != null)
                    {
                        IPropertyAdapter specialNamePropAdapter = propContainer[brwsType.GetNameOfNameAttribute()];
                        if (specialNamePropAdapter != null)
                        {
                            String specialName = specialNamePropAdapter.PropertyValue as String;
                            if (!string.IsNullOrEmpty(specialName))
                            {
                                name = specialName;
                            }
                        }
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// Reads the FinalIcon property value. When that is missing or not an ImageResource, the
        /// system error icon is returned, so the result is not null.
        /// </summary>
        private ImageResource GetImageResourceFromCoreObject(ICoreObject coreObject)
        {
            ImageResource imageResource = null;

            IServiceProvider serviceProvider = coreObject as IServiceProvider;
            if (serviceProvider != null)
            {
                IPropertyContainer propContainer = serviceProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                if (propContainer != null)
                {
                    imageResource = propContainer["FinalIcon"].PropertyValue as ImageResource;
                }
            }

            if (imageResource == null)
            {
                imageResource = new ImageResource(SystemIcons.Error);
            }

            return imageResource;
        }

        private Bitmap GetBitmapFromCoreObject(ICoreObject coreObject)
        {
            Bitmap image = null;

            ImageResource imageResource = this.GetImageResourceFromCoreObject(coreObject);
            if (imageResource != null)
            {
                // A 16 by 16 logical size is converted to device pixels so the icon matches the
                // display scaling.
                image = imageResource.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16), 0));
            }

            return image;
        }

        /// <summary>
        /// Code and data blocks share the generic block icon from this assembly, and every other
        /// type keeps its own icon.
        /// </summary>
        private ImageResource GetGenericImageResourceFromCoreObject(ICoreObject coreObject)
        {
            ImageResource imageResource = null;
            IObjectTypeInfo objectTypeInfo = coreObject.GetObjectType();
            if (this.IsGenericBlockType(objectTypeInfo))
            {
                imageResource = new ImageResource(Assembly.GetExecutingAssembly(), this.GetType().FullName, s_ICO_IECPL_GenericBlock);
            }
            else
            {
                imageResource = this.GetImageResourceFromCoreObject(coreObject);
            }

            return imageResource;
        }

        private Bitmap GetGenericBitmapFromCoreObject(ICoreObject coreObject)
        {
            Bitmap image = null;

            ImageResource imageResource = this.GetGenericImageResourceFromCoreObject(coreObject);
            if (imageResource != null)
            {
                image = imageResource.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16), 0));
            }

            return image;
        }

        /// <summary>
        /// Throws InvalidOperationException when the attribute set is absent or is not an
        /// IGenericAttributeSet. The final cast from object throws if the stored value is not a T.
        /// </summary>
        private T GetAttribute<T>(ICoreObject coreObject, Type attributeSetType, String attributeName)
        {
            IGenericAttributeSet attributeSet = coreObject.GetAttributeSet(attributeSetType) as IGenericAttributeSet;

            if (attributeSet == null)
            {
                throw new System.InvalidOperationException("Attributeset not found.");
            }

            return (T)attributeSet.GetAttribute(attributeName);

        }

        /// <summary>
        /// Gets a cached string for selected ci resource name and resource type name.
        /// Idea from Siemens.Welrator.Lang.Types.Toolbox.TypesBrowsingHelper.
        /// </summary>
        private String GetCachedString(String resourceTypeName, String resourceName)
        {
            // A change of UI culture discards every cached string, so texts are looked up again in
            // the new language.
            if (this.m_StringCacheLCID != CultureInfo.CurrentUICulture.LCID)
            {
                this.m_StringCache = null;
                this.m_StringCacheLCID = CultureInfo.CurrentUICulture.LCID;
            }

            // Check is the entry is already cached.
            String resourceString;
            Dictionary<String, String> resourceTypeNameCache = null;

            // A hit needs the outer cache, the type's inner dictionary and the key to all exist.
            if (this.m_StringCache != null &&
                this.m_StringCache.TryGetValue(resourceTypeName, out resourceTypeNameCache) &&
                resourceTypeNameCache.TryGetValue(resourceName, out resourceString))
            {
                // Found the cached string.
                return resourceString;
            }

            // A miss creates a new ResourceManager for the type's resources in this assembly.
            ResourceManager resourceManager = new ResourceManager(resourceTypeName, Assembly.GetExecutingAssembly());

            try
            {
                resourceString = resourceManager.GetString(resourceName);
            }
            catch (MissingManifestResourceException)
            {
                // A missing resource set is cached as an empty string, so later requests for the
                // same key return it without another lookup. A missing key yields null from
                // GetString, and that null is cached as well.
                resourceString = "";
            }

            // Cache String
            if (this.m_StringCache == null)
            {
                this.m_StringCache = new Dictionary<String, Dictionary<String, String>>();
            }

            // After a failed TryGetValue the out value is null, so a type seen for the first time
            // gets its own inner dictionary here. A type already cached reuses the dictionary
            // found above.
            if (resourceTypeNameCache == null)
            {
                resourceTypeNameCache = new Dictionary<String, String>();
                this.m_StringCache.Add(resourceTypeName, resourceTypeNameCache);
            }

            resourceTypeNameCache.Add(resourceName, resourceString);

            // Finally return it back without any further lookups.
            return resourceString;
        }

        /// <summary>
        /// Uses ordinal, case-sensitive substring matching and stops at the first list entry found
        /// in the text. An empty list gives false.
        /// </summary>
        private Boolean TextContainsStringFromList(String text, IList<String> list)
        {
            Boolean result = false;

            Int32 index = 0;
            while (!result && index < list.Count)
            {
                String searchText = list[index];
                if (text.Contains(searchText))
                {
                    result = true;
                }

                index++;
            }

            return result;
        }

        private Boolean IsFailSafe(ICoreObject coreObject)
        {
            // An object without the IFailSafe attribute set counts as not fail-safe.
            IFailSafe attrSet = coreObject.GetAttributeSet<IFailSafe>(false);
            if (attrSet == null)
            {
                return false;
            }

            return attrSet.IsFailSafe;
        }

        /// <summary>
        /// Merges only when both images exist. Otherwise the base is returned unchanged, which may
        /// be null, so callers check the result before making a bitmap.
        /// </summary>
        private ImageResource MergeImageResources(ImageResource baseImageResource, ImageResource overlayImageResource)
        {
            ImageResource mergedImageResource = baseImageResource;
            if (baseImageResource != null && overlayImageResource != null)
            {
                mergedImageResource = this.IconService.Merge(baseImageResource, overlayImageResource);
            }

            return mergedImageResource;
        }

        /// <summary>
        /// Returns the first tag table whose core subtype is null or empty, or null when there is
        /// none.
        /// </summary>
        private ICoreObject GetFirstNotDefaultTagTableCoreObject(IList<ICoreObject> coreObjects)
        {
            ICoreObject coreObject = null;

            for (Int32 i = 0; coreObject == null && i < coreObjects.Count; i++)
            {
                // A TagTable is a special boy. However this case should not happen.
                ICoreObject temporaryCoreObject = coreObjects[i];
                IObjectTypeInfo tempType = temporaryCoreObject.GetObjectType();
                if ((tempType.FullName == EAMTZTagTableData.FullName) &&
                        String.IsNullOrEmpty(temporaryCoreObject.GetCoreSubtype()))
                {
                    coreObject = temporaryCoreObject;
                }
            }

            return coreObject;
        }

        /// <summary>
        /// Returns true as soon as one object is compliant, and false for an empty list or a
        /// missing classifier. Folders are asked for FolderWithFContent. Other objects are asked
        /// for FailsafeCompliant when the classifier has that property, and otherwise for domain
        /// membership.
        /// </summary>
        private Boolean IsForFailsafe(IList<ICoreObject> copiedObjects)
        {
            if (this.FailSafeClassifier == null)
            {
                return false;
            }

            Boolean failSafeCompliant = false;
            // check if at least one object is a fail-safe-compliant object
            foreach (ICoreObject coreObject in copiedObjects)
            {
                if (coreObject.IsTypeOf(typeof(FolderData)))
                {
                    // The classifier's value is cast straight to Boolean, so it must be a boxed
                    // bool for folders.
                    failSafeCompliant = (Boolean)this.FailSafeClassifier.GetDomainPropertyValue(coreObject, "FolderWithFContent");
                }
                else if (this.FailSafeClassifier.HasDomainProperty(coreObject, "FailsafeCompliant") == ClassifierResult.OK)
                {
                    failSafeCompliant = (Boolean)this.FailSafeClassifier.GetDomainPropertyValue(coreObject, "FailsafeCompliant");
                }
                else
                {
                    failSafeCompliant = this.FailSafeClassifier.IsInDomain(coreObject) == ClassifierResult.OK;
                }

                if (failSafeCompliant)
                {
                    break;
                }
            }

            return failSafeCompliant;
        }

        /// <summary>
        /// Acts only once after an accepted initialization. It reads the controller target of the
        /// visible part of the master copy's version object and returns that target's package
        /// containers. Unlike the convert path, it does not change the target here.
        /// </summary>
        IEnumerable<IPackageContainer> IMasterCopyPostProcessSupport.GetAdditionalPackageContainers(IMasterCopy masterCopy, IEnumerable<IPackageContainer> currentPackageContainers)
        {
            if (masterCopy == null)
            {
                throw new ArgumentNullException("masterCopy");
            }

            if (currentPackageContainers == null)
            {
                throw new ArgumentNullException("currentPackageContainers");
            }

            IEnumerable<IPackageContainer> iecplPackageContainers = Enumerable.Empty<IPackageContainer>();

            if (this.m_ShouldRunPostProcessSupport)
            {
                // IMasterCopyLinkVisitor Workaround
                ICoreObject masterCopyCoreObject = IecplLibraryTypeHelper.GetVisiblePartFromVersionCoreObject(masterCopy.CoreObject);

                ICoreObject target = IecplUtilitiesFacade.Instance.GetControllerTarget(masterCopyCoreObject);
                if (target != null)
                {
                    iecplPackageContainers = LibraryTypeHelper.GetIecplPackageContainersFromTarget(target);
                }

                // Clearing the flag means a second call returns an empty sequence until
                // ProvideInitializerData accepts another selection.
                this.m_ShouldRunPostProcessSupport = false;
            }

            return iecplPackageContainers;
        }

        void IMasterCopyPostProcessSupport.PostProcessContents(IEnumerable<Object> masterCopyContents)
        {
            if (masterCopyContents == null)
            {
                throw new ArgumentNullException("masterCopyContents");
            }

            // Only the first content item is used. When its controller target exists, that target
            // is switched to an unspecific controller.
            if (this.m_ShouldRunPostProcessSupport)
            {
                ICoreObject contentCopiedCoreObject = masterCopyContents.First() as ICoreObject;
                ICoreObject target = IecplUtilitiesFacade.Instance.GetControllerTarget(contentCopiedCoreObject);
                if (target != null)
                {
                    LibraryTypeHelper.ChangeS7ControllerTargetToUnspecific(target);
                }
            }
        }
        #endregion IMasterCopyInitSupport

        #region IRejectMasterCopyByTypeSupport members

        /// <summary>
        /// The list of type names that are not supported and should lead to a IRejectMasterCopyByTypeSupport rejection.
        /// </summary>
        private IReadOnlyCollection<String> ObjectTypesToReject { get; } = new ReadOnlyCollection<String>(new List<String>
        {
            "Siemens.Welrator.Lang.BlockInterface.IECPLCopyMember", // works not properly
            "CF_TAGS",
            "Siemens.Welrator.AlarmServices.ObjectFrame.Private.SimpleControllerAlarmData.TypeAlarm",
            "Siemens.Welrator.AlarmServices.ObjectFrame.Private.SimpleControllerAlarmData.MultiInstanceAlarm",
            "Siemens.Welrator.AlarmServices.ObjectFrame.Private.SimpleControllerAlarmData.InstanceAlarm",
            "Siemens.Welrator.AlarmServices.ObjectFrame.Private.SimpleControllerAlarmData.SmallAlarm",
            "Siemens.Welrator.AlarmServices.ObjectFrame.Private.SimpleControllerAlarmData.PrototypeAlarm",
            "Siemens.Welrator.AlarmServices.ObjectFrame.Private.SimpleControllerAlarmData.UserDiagnosticsAlarm",
            "Siemens.Welrator.AlarmServices.ObjectFrame.Private.SimpleControllerAlarmData.SimotionTechnologicalAlarm",
            "Siemens.Welrator.AlarmServices.ObjectFrame.Private.SimpleControllerAlarmData.ControllerAlarmPlus", //sub types for one device are not allowed
        });

        Boolean IRejectMasterCopyByTypeSupport.RejectUpdateUi(IEnumerable<String> sourceObjectTypes)
        {
            // The same check drives both the UI state and execution, so a command that shows as
            // rejected is also rejected when it runs.
            return this.CheckObjectTypesForRejection(sourceObjectTypes);
        }

        Boolean IRejectMasterCopyByTypeSupport.RejectExecute(IEnumerable<String> sourceObjectTypes, out MultilingualText rejectionRationale)
        {
            // Rejection uses the type check alone, and no rationale text is supplied in either
            // case.
            Boolean result = false;

            if (this.CheckObjectTypesForRejection(sourceObjectTypes))
            {
                result = true;
            }

            rejectionRationale = null;

            return result;
        }

        private Boolean CheckObjectTypesForRejection(IEnumerable<String> sourceObjectTypes)
        {
            // Uses exact, case-sensitive equality. One listed type among the sources rejects the
            // whole copy. For example, a source list that contains "CF_TAGS" gives true.
            return sourceObjectTypes.Any(x => this.ObjectTypesToReject.Any(y => y == x));
        }

        #endregion
    }
}
