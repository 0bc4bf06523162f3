/*
 * Supplies the name, subtype and small icon for a master copy made from instruction profiles or
 * instruction profile folders. The DLC manager calls Attach with a working context, and
 * IconService later uses that context to load the icon service lazily. ProvideInitializerData
 * accepts a request only when it has exactly one relevant object type. It then resolves core
 * objects from the given service providers and flattens folders through GetFlatList. Depending on
 * whether the type is a folder and how many items were found, it picks a title template and base
 * icon and passes them to SetInitializer, which can merge in a multiple-elements overlay. Detach
 * disposes the image manager, which also owns any merged images.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.UI;
using Siemens.Automation.UI.Dpi;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Model.Libraries;
using System.Drawing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    public class MasterCopyInitSupportDlc : IDlc, IMasterCopyInitSupport
    {
        private const string c_InstructionProfileObjectIconResourceName = "InstructionProfileObjectIcon";

        private const string c_MultipleItemsResourceName = "COPY_OF_N_ITEMS";

        private const string c_InstructionProfileFolderName = "Siemens.Automation.DomainModel.FolderData.InstructionProfile";

        private const string c_SingleFolderResourceName = "SINGLE_FOLDER";

        private const string c_FolderWithItemsResourceName = "FOLDER_CONTAINING_ITEMS";

        private const string c_MultipleElementsIconResourceName = "LibraryMultipleElementsIcon";

        private const string c_PortalDllResourceBaseName = "Siemens.Simatic.Lang.Portal.Resources.ProjectInstructionProfileEditor.ProjectInstructionProfileEditor";

        private const string c_PortalDllName = "Siemens.Simatic.Lang.Portal.dll";

        private const string c_ProfileFolderIconResourceName = "ProjectInstructionProfileEditor_Icon";

        /// <summary>
        /// Written as the subtype of every initializer this class fills, whatever the selection.
        /// </summary>
        private const string c_IecplSubtypeName = "IECPL";

        private const string c_ClassName = "Siemens.Simatic.PlcLanguages.BlockEditorFrame.InstructionProfileEditor.MasterCopyInitSupportDlc";

        /// <summary>
        /// Owns every image it hands out, including merged icons added in SetInitializer, and
        /// releases them all in Detach.
        /// </summary>
        private readonly ImageResourceManager m_ImageResourceManager = new ImageResourceManager();

        private IWorkingContext m_WorkingContext;

        private IIconService m_IconService;

        /// <summary>
        /// Needs Attach to have run first, because it reads m_WorkingContext. The service is loaded
        /// once and cached; if Load returns null, it is tried again on each access.
        /// </summary>
        private IIconService IconService
        {
            get
            {
                if (m_IconService == null)
                {
                    m_IconService = (IIconService) m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.IconService", true);
                }
                return m_IconService;
            }
        }

        /// <summary>
        /// Private, so code outside the class cannot create instances with new.
        /// </summary>
        private MasterCopyInitSupportDlc()
        {
        }

        /// <summary>
        /// Only stores the context, and always reports success.
        /// </summary>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;

            return true;
        }

        PreDetachResults IDlc.CanUnload
        {
            get
            {
                return PreDetachResults.Ok;
            }
        }

        string IDlc.ClassName
        {
            get { return c_ClassName; }
        }

        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            return null;
        }

        /// <summary>
        /// After this, images obtained from the manager must no longer be used.
        /// </summary>
        void IDlc.Detach()
        {
            m_ImageResourceManager.Dispose();
        }

        void IDlc.PostAttach()
        {
        }

        void IDlc.PreDetach()
        {
        }

        IWorkingContext IDlc.WorkingContext
        {
            get { return m_WorkingContext; }
        }

        /// <summary>
        /// An empty collection is rejected with the same ArgumentNullException as a null one. The
        /// method returns false without touching the initializer when the type check fails.
        /// </summary>
        public bool ProvideInitializerData(IMasterCopyInitializer initializer, ICollection<object> objects, ICollection<string> objectTypes)
        {
            if (initializer == null)
            {
                throw new ArgumentNullException("initializer");
            }
            if (objects == null || objects.Count == 0)
            {
                throw new ArgumentNullException("objects");
            }
            if (objectTypes == null || objectTypes.Count == 0)
            {
                throw new ArgumentNullException("objectTypes");
            }
            var initSupportFound = false;
            // Copied into a list so that the single type can be read by index.
            IList<string> objectTypesList = new List<string>(objectTypes);

            // Exactly one type string is required. A selection reported with two type strings,
            // such as profiles mixed with folders, gives false and leaves the initializer unset.
            if (objectTypesList.Count != 1 || !IsRelevantCoreObjectType(objectTypesList[0].ToString()))
            {
                return initSupportFound;
            }

            var coreObjects = new List<ICoreObject>();
            // Null entries are skipped, and so are entries that provide no ICoreObject, so
            // coreObjects can be shorter than objects.
            foreach (IServiceProvider sp in objects.ExcludeNull())
            {
                var co = sp.GetService<ICoreObject>();
                if (co != null)
                {
                    coreObjects.Add(co);
                }
            }
            // Folders are replaced by the non-folder items found inside them, within the width and
            // depth limits of GetFlatList.
            IList<ICoreObject> flatCoreObjectList = GetFlatList(coreObjects);

            // Now with the different types of objects and the number of objects create an initializer string
            string title = string.Empty;
            var addProfileOverlay = true;

            ImageResource imageResource = null;
            if (IsFolderType(objectTypesList[0].ToString()))
            {
                var nameOfRootFolder = GetLocalizedNameFromCoreObject(coreObjects[0]);
                // An empty result means the folder tree held nothing within the limits, so the
                // title names only the folder, the system folder icon is used and no overlay is
                // added.
                if (flatCoreObjectList.Count == 0)
                {
                    var textTemplate = new MultiLanguageString(c_SingleFolderResourceName, typeof(InstructionProfileResources));
                    title = string.Format(textTemplate.ToString(), nameOfRootFolder);
                    imageResource = GetSystemFolderImageResource();
                    addProfileOverlay = false;
                }
                else
                {
                    // The plural type name is used whenever more than one item was found. The
                    // template is formatted with the type name as argument 0 and the root folder
                    // name as argument 1.
                    var profileType = GetLocalizedTypeNameFromCoreObject(flatCoreObjectList[0], (flatCoreObjectList.Count != 1));

                    var textTemplate = new MultiLanguageString(c_FolderWithItemsResourceName, typeof(InstructionProfileResources));
                    title = string.Format(textTemplate.ToString(), profileType, nameOfRootFolder);
                }
                initSupportFound = true;
            }
            else
            {
                // A single profile keeps its own localized name and the plain profile icon, with
                // no overlay.
                if (flatCoreObjectList.Count == 1)
                {
                    title = GetLocalizedNameFromCoreObject(flatCoreObjectList[0]);
                    addProfileOverlay = false;
                }
                else
                {
                    // The count in the title comes from objects, not from the flattened list. For
                    // example, selecting 25 profiles puts 25 in the title, even though GetFlatList
                    // examines only the first 10.
                    var profileType = GetLocalizedTypeNameFromCoreObject(flatCoreObjectList[0], true);

                    var textTemplate = new MultiLanguageString(c_MultipleItemsResourceName, typeof(InstructionProfileResources));
                    title = string.Format(textTemplate.ToString(), objects.Count, profileType);
                }
                initSupportFound = true;
            }

            if (initSupportFound)
            {
                // The folder branch may already have set the system folder icon; every other case
                // falls back to the profile object icon.
                if (imageResource == null)
                {
                    imageResource = m_ImageResourceManager.Get(typeof(InstructionProfileResources), c_InstructionProfileObjectIconResourceName);
                }
                SetInitializer(initializer, title, imageResource, addProfileOverlay);
            }

            return initSupportFound;
        }

        /// <summary>
        /// Matching is by prefix, so type strings that carry extra text after the full type name
        /// still count as relevant.
        /// </summary>
        private bool IsRelevantCoreObjectType(string typeName)
        {
            return typeName.StartsWith(InstructionProfileData.FullName) || typeName.StartsWith(c_InstructionProfileFolderName);
        }

        private bool IsFolderType(string typeName)
        {
            return typeName.StartsWith(FolderData.FullName);
        }

        /// <summary>
        /// Reads the property named by the browsable type's name attribute, which gives the
        /// localized display name. It falls back to GetName when the object is not a service
        /// provider or offers no IBrowsable or property container.
        /// </summary>
        private static string GetLocalizedNameFromCoreObject(ICoreObject coreObject)
        {
            var serviceProvider = coreObject as IServiceProvider;
            if (serviceProvider != null)
            {
                var browsable = serviceProvider.GetService(typeof(IBrowsable)) as IBrowsable;
                if (browsable != null)
                {
                    IBrowsableTypeInfo typeInfo = browsable.GetBrowsableType();

                    var propertyContainer = serviceProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
                    if (propertyContainer != null)
                    {
                        IPropertyAdapter prop = propertyContainer[typeInfo.GetNameOfNameAttribute()];
                        return prop.PropertyValue as string;
                    }
                }
            }
            return coreObject.GetName();
        }

        /// <summary>
        /// When an overlay is needed but the base image or the icon service is missing, finalImage
        /// stays null and no bitmap is set; the name and subtype are still written.
        /// </summary>
        private void SetInitializer(IMasterCopyInitializer initializer, string title, ImageResource baseImage, bool overlayingNeeded)
        {
            initializer.SetName(title);
            initializer.SetSubType(c_IecplSubtypeName);

            ImageResource finalImage = null;
            if (overlayingNeeded)
            {
                ImageResource profileImage = m_ImageResourceManager.Get(typeof(InstructionProfileResources), c_MultipleElementsIconResourceName);
                if (baseImage != null && IconService != null)
                {
                    finalImage = IconService.Merge(baseImage, profileImage);
                    // Registering the merged image lets the manager dispose it in Detach together
                    // with the images it loaded itself.
                    m_ImageResourceManager.Add(finalImage);
                }
            }
            else
            {
                finalImage = baseImage;
            }

            if (finalImage != null)
            {
                // The 16x16 size is in logical units and is converted to device pixels for the
                // current DPI before the bitmap is rendered.
                Bitmap bitmap = finalImage.Bitmap(DpiAwarenessHelper.LogicalToDeviceSize(new System.Drawing.Size(16, 16)));
                if (bitmap != null)
                {
                    initializer.SetBitmapImage(bitmap);
                }
            }
        }

        /// <summary>
        /// Loaded from another assembly's resources, identified by the DLL name, the resource base
        /// name and the resource name.
        /// </summary>
        private ImageResource GetSystemFolderImageResource()
        {
            return m_ImageResourceManager.Get(c_PortalDllName, c_PortalDllResourceBaseName, c_ProfileFolderIconResourceName);
        }

        /// <summary>
        /// Returns an empty string when any step of the lookup yields null, so the title then
        /// contains an empty type name.
        /// </summary>
        private string GetLocalizedTypeNameFromCoreObject(ICoreObject coreObject, bool plural)
        {
            var serviceProvider = coreObject as IServiceProvider;
            if (serviceProvider != null)
            {
                var browsable = serviceProvider.GetService(typeof(IBrowsable)) as IBrowsable;
                if (browsable != null)
                {
                    var typeInfo = browsable.GetBrowsableType();
                    if (typeInfo != null)
                    {
                        MultiLanguageString localizedTypeName = typeInfo.GetLocalizedTypeName(plural);
                        if (localizedTypeName != null)
                        {
                            return localizedTypeName.ToString();
                        }
                    }
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Only the first 10 entries at each level are examined. Folders are expanded only while
        /// depth is below 6, and a folder met at depth 6 is dropped entirely rather than added. A
        /// null entry falls into the else branch and is kept in the result. For example, a
        /// top-level folder holding 15 profiles gives a list of 10.
        /// </summary>
        private IList<ICoreObject> GetFlatList(IList<ICoreObject> coreObjects, int depth = 0)
        {
            var resultList = new List<ICoreObject>();
            var count = coreObjects.Count;

            if (count > 10)
            {
                count = 10;
            }

            for (var i = 0; i < count; i++)
            {
                ICoreObject coreObject = coreObjects[i];
                // Detects folders by checking whether the runtime type name contains the folder
                // type name, unlike IsFolderType, which checks a type string by prefix.
                if (coreObject != null && ( coreObject.GetType().FullName != null &&
                    coreObject.GetType().FullName.Contains(FolderData.FullName)))
                {
                    if (depth < 6)
                    {
                        // Asks only for direct children, because this method already does the
                        // recursion and applies its own depth limit. The using block disposes the
                        // collection once its items have been copied.
                        using (ICoreObjectCollection linkedObjects = coreObject.GetLinkedObjects(FolderData.AggregatedElements, GetLinkedObjectsFlags.ReferencingForward | GetLinkedObjectsFlags.NoRecursion | GetLinkedObjectsFlags.GetLinkedObjectMetaInfos))
                        {
                            IList<ICoreObject> subCoreObjects = new List<ICoreObject>();
                            foreach (ICoreObject linkedObject in linkedObjects)
                            {
                                subCoreObjects.Add(linkedObject);
                            }
                            resultList.AddRange(GetFlatList(subCoreObjects, depth + 1));
                        }
                    }
                }
                else
                {
                    resultList.Add(coreObject);
                }
            }
            return resultList;
        }
    }
}
