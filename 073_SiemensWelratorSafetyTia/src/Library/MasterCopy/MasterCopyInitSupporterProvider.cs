/*
 * Works out the display name, the 16-pixel icon and the "IECPL" subtype of a library master copy
 * built from a selection, but only when that selection holds failsafe content.
 * ProvideInitializerData sorts the selection into one folder, one object, or several objects with
 * or without folders, and expands folders into their content. The failsafe object factory wraps
 * the core objects and the classifier decides which of them are failsafe. When none are failsafe,
 * it returns false and leaves the initializer untouched. Names come from resource ids built from
 * the selection's shape, the shared subtype and a count or folder name. Icons come from the icon
 * service, with an overlay merged in for groups.
 */
using CommonUtilities = Siemens.Welrator.Safety.Interface.Utilities.CommonUtilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.Library.MasterCopy
{
    internal class MasterCopyInitSupporterProvider : IMasterCopyInitSupport
    {
        #region Fields
        /// <summary>
        /// Resource names of the generic failsafe block icon, used when a group mixes subtypes, and
        /// of the overlay merged onto every group icon.
        /// </summary>
        private const string ICOPEProgramBlockGenericFailsafe = "ICO_PE_ProgramBlockGeneric_Failsafe";
        private const string ICOPEOverlayLibraryMultipleMasterCopy = "ICO_PE_OverlayLibrary_MultipleMasterCopy";

        /// <summary>
        /// Removed from every subtype before comparison, so subtypes that differ only by ".Safety"
        /// count as one and yield one resource id.
        /// </summary>
        private const string SubtypeSafetyWithDot = ".Safety";

        private readonly IIconService m_IconService;
        private readonly IClassifier m_Classifier;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// All three services are required; a null one fails here rather than on the first request.
        /// </summary>
        public MasterCopyInitSupporterProvider(IIconService iconService, IClassifier classifier, IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (iconService == null)
                throw new ArgumentNullException("iconService");
            if (classifier == null)
                throw new ArgumentNullException("classifier");
            if (failsafeObjectFactory == null)
                throw new ArgumentNullException("failsafeObjectFactory");

            m_IconService = iconService;
            m_Classifier = classifier;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        #endregion Constructor

        #region IMasterCopyInitSupport member
        /// <summary>
        /// Provides live capture MasterCopyInitializer data
        /// </summary>
        /// <param name="initializer">MasterCopyInitializer which contains all required data.
        /// The service may / should enrich this with additional data like <see cref = "MasterCopyInitializer.Icon" />.</param>
        /// <param name="objects">The original object(s) used to create the master copy</param>
        /// <param name="objectTypes">All Types contained by the content</param>
        /// <returns>True if the support is responsible for filling the initializer</returns>
        public bool ProvideInitializerData(IMasterCopyInitializer initializer, ICollection<object> objects,
            ICollection<string> objectTypes)
        {
            if (initializer == null)
                throw new ArgumentNullException("initializer");
            if (objects == null)
                throw new ArgumentNullException("objects");
            if (objectTypes == null)
                throw new ArgumentNullException("objectTypes");

            // Non-core objects in the selection are ignored; a selection with no core object at
            // all is declined.
            List<ICoreObject> listOfCoreObjects = objects.OfType<ICoreObject>().ToList();
            if (!listOfCoreObjects.Any())
                //Not any core object
                return false;

            if (listOfCoreObjects.Count == 1)
            {
                ICoreObject oneCoreObject = listOfCoreObjects.Single();

                // A single device item is caught here too, so it never reaches the failsafe check
                // and falls through to return false.
                if (oneCoreObject.IsTypeOf(typeof(FolderData)) || oneCoreObject.IsTypeOf(typeof(DeviceItemData)))
                {
                    //single folder object
                    if (oneCoreObject.IsTypeOf(typeof(FolderData)))
                    {
                        // The folder is wrapped so that its content elements can be listed; these
                        // are named as a group under the folder's name, with group count 0 and the
                        // folder flag off.
                        var fFolder = m_FailsafeObjectFactory.Create<IFObject>(oneCoreObject);

                        var folderContentObjects =
                            CommonUtilities.GetFolderContentElementsOnly(fFolder);

                        return InitializeMultipleObjects(initializer, folderContentObjects, 0, false,
                            GetName(oneCoreObject));
                    }
                }
                else if (IsFailsafeType(oneCoreObject))
                {
                    //single object(no folder)
                    InitIconForSingleType(initializer, oneCoreObject);
                    InitNameForSingleInstance(initializer, oneCoreObject);
                    SetIECPLSubTypeToInitializer(initializer);

                    // A single failsafe object gets its own icon without the multiple-copy
                    // overlay.
                    return true;
                }
            }
            else
            {
                // The folder count chooses between the plain multi-object path and the path that
                // expands folders.
                int countFolders = listOfCoreObjects.Count(t => t.IsTypeOf(typeof(FolderData)));

                //multi objects without folder
                if (countFolders == 0)
                {
                    // Example: three failsafe objects sharing subtype S give resource id
                    // "MasterCopyS" with parameter "3".
                    return InitializeMultipleObjects(initializer, listOfCoreObjects, 0, false);
                }

                //multi objects with folder(s) at least one folder but not all selected objects
                IList<ICoreObject> foldersContentObjects = new List<ICoreObject>();
                // Non-folder objects are kept as they are and folders are replaced by their
                // content, so the list mixes both levels.
                foreach (var obj in listOfCoreObjects)
                {
                    if (!obj.IsTypeOf(typeof(FolderData)))
                        foldersContentObjects.Add(obj);
                    else
                        foldersContentObjects.AddRange(CommonUtilities.GetFolderContentObjectsOnly(obj,
                            m_FailsafeObjectFactory));
                }

                // The group count is passed only when every selected object is a folder. Example:
                // two folders give 2 and a name such as "CopyGroupS", while one folder plus one
                // block give 0 and "CopyS".
                return InitializeMultipleObjects(initializer, foldersContentObjects,
                    countFolders == listOfCoreObjects.Count ? countFolders : 0,
                    true);
            }
            // Reached for a single device item or a single object the classifier does not accept
            // as failsafe.
            return false;
        }
        #endregion IMasterCopyInitSupport member

        #region Private member functions
        private void SetIECPLSubTypeToInitializer(IMasterCopyInitializer initializer)
        {
            initializer.SetSubType("IECPL");
        }

        private bool IsFUdt(ICoreObject coreObject)
        {
            // The property value is read only after the classifier confirms the property exists,
            // because && stops at the first false.
            return m_Classifier.HasDomainProperty(coreObject,
                       "FailsafeCompliant") == ClassifierResult.Succeeded &&
                   (bool) m_Classifier.GetDomainPropertyValue(coreObject,
                       "FailsafeCompliant");
        }

        private bool IsFailsafeType(IFObject element)
        {
            return IsFailsafeType(element.ExtractEncapsulatedCoreObject());
        }

        private bool IsFailsafeType(ICoreObject coreObject)
        {
            bool isSuccess = false;
            // A failure to create the failsafe wrapper counts as not failsafe instead of being
            // passed on.
            try
            {
                // User data types are failsafe only when marked failsafe compliant; every other
                // type is checked against the classifier's domain.
                if (coreObject.IsTypeOf(typeof (UserTypeData)))
                     isSuccess = IsFUdt(coreObject);
                else
                  isSuccess = m_Classifier.IsInDomain(coreObject) == ClassifierResult.Succeeded;
            }
            catch (FomFailsafeObjectCreationException)
            {
            }

            return isSuccess;
        }

        private bool InitializeMultipleObjects(IMasterCopyInitializer initializer, IEnumerable<ICoreObject> rootList,
            int groupCount,
            bool isMultipleRootObjectWithFolder, string groupName = null)
        {
            // Wraps the core objects via the factory and delegates to the overload below.
            return InitializeMultipleObjects(initializer, m_FailsafeObjectFactory.Create<IFObject>(rootList), groupCount,
                isMultipleRootObjectWithFolder, groupName);
        }

        private bool InitializeMultipleObjects(IMasterCopyInitializer initializer, IEnumerable<IFObject> rootList,
            int groupCount, bool isMultipleRootObjectWithFolder, string groupName = null)
        {
            // At least one failsafe object is needed; non-failsafe objects stay in rootList and
            // still count toward subtypes and object counts.
            var failsafeObjects = rootList.Where(IsFailsafeType).ToArray();
            if (failsafeObjects.Count() < 1)
            {
                return false;
            }

            // Subtypes are taken from all root objects, not only the failsafe ones, so a
            // non-failsafe object of another subtype makes the set mixed.
            List<string> uniqueSTypes = rootList.Select(t => CommonUtilities.GetSubtype(t).Replace(SubtypeSafetyWithDot, string.Empty)).Distinct().ToList();
            if (isMultipleRootObjectWithFolder)
            {
                // The subtype is passed only when it is shared; null selects the generic "Blocks"
                // resource id.
                InitNameForMultipleInstancesWithFolder(initializer, uniqueSTypes.Count == 1 ? uniqueSTypes[0] : null,
                    groupCount);
            }
            else
            {
                if (uniqueSTypes.Count == 1)
                {
                    // Tags use the "Tag" resource suffix whatever their subtype; only the first
                    // failsafe object is tested.
                    string sType = failsafeObjects[0] is ITag ? "Tag" : uniqueSTypes[0];
                    InitNameForMultipleInstances(initializer,
                        sType, rootList.Count(), groupName);
                }
                else
                {
                    // Example: five objects of two subtypes with no group name give
                    // "MasterCopyBlocks" with parameter "5".
                    InitNameForMultipleInstancesMixedTypes(initializer, rootList.Count(), groupName);
                }
            }

            // A shared subtype takes the icon of the first failsafe object; mixed subtypes fall
            // back to the generic failsafe block icon.
            InitIconForGroupTypes(initializer,
                uniqueSTypes.Count == 1 ? failsafeObjects[0].ExtractEncapsulatedCoreObject() : null);
            SetIECPLSubTypeToInitializer(initializer);

            return true;
        }

        private void InitNameForSingleInstance(IMasterCopyInitializer initializer, ICoreObject instance)
        {
            // This stays the name when the object has no IECPL object, or when that object offers
            // no namespace entity.
            MultiLanguageString name = new MultiLanguageString("MastercopyInitializerSingleBlockFallback",
                typeof (FailsafeUserFeedback));

            IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(instance);
            if (iecplObject != null && BasicsExtensions.GetService<global::Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces.INamespaceEntity>(iecplObject) != null)
                name = new MultiLanguageString(BasicsExtensions.GetService<global::Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces.INamespaceEntity>(iecplObject).EntityName);

            initializer.SetName(name.ToString());
        }

        // CopyFolder<T> or MasterCopy<T>
        private void InitNameForMultipleInstances(IMasterCopyInitializer initializer, string sType, int objCount,
            string groupName)
        {
            string resourceId, param;

            // Any group name, even an empty one from GetName, selects "CopyFolder", since only
            // null is tested. Example: folder "Main" with subtype S gives "CopyFolderS" with
            // parameter "Main".
            resourceId = (groupName != null ? "CopyFolder" : "MasterCopy") + sType;
            param = groupName ?? objCount.ToString(CultureInfo.InvariantCulture);

            SetNameInInitializer(initializer, resourceId, new object[] {param});
        }

        // CopyBlocksInGroup<numericString> or MasterCopyBlocks
        private void InitNameForMultipleInstancesMixedTypes(IMasterCopyInitializer initializer, int objCount,
            string groupName)
        {
            string resourceId = groupName != null ? "CopyBlocksInGroup" : "MasterCopyBlocks";
            string param = groupName ?? objCount.ToString(CultureInfo.InvariantCulture);

            SetNameInInitializer(initializer, resourceId, new object[] {param});
        }

        // CopyGroup<T><GroupName> or CopyBlocks<T> or CopyGroup<T> or CopyBlocks.
        private void InitNameForMultipleInstancesWithFolder(IMasterCopyInitializer initializer, string sType,
            int groupCount)
        {
            // Example: group count 0 with subtype S gives "CopyS" and no parameters; group count 3
            // with mixed subtypes gives "CopyGroupBlocks" with parameter "3".
            string copy = groupCount < 1 ? "Copy" : "CopyGroup";
            string resourceId = sType != null ? copy + sType : copy + "Blocks";

            SetNameInInitializer(initializer, resourceId, groupCount < 1 ? null : new object[] {groupCount.ToString(CultureInfo.InvariantCulture)});
        }

        private void SetNameInInitializer(IMasterCopyInitializer initializer, string resId, object[] param = null)
        {
            // Parameters, when given, are formatted into the resource text looked up under
            // FailsafeUserFeedback.
            MultiLanguageString name = param == null
                ? new MultiLanguageString(resId, typeof (FailsafeUserFeedback))
                : new MultiLanguageString(resId, typeof (FailsafeUserFeedback), param);

            initializer.SetName(name.ToString());
        }

        private void InitIconForSingleType(IMasterCopyInitializer initializer, ICoreObject coreObject)
        {
            ImageResource icon = GetIconAdapter(coreObject);
            // The icon is rendered at 16 by 16 logical pixels, scaled to the device DPI.
            initializer.SetBitmapImage(icon.Bitmap(new Size(16, 16).LogicalToDeviceSize()));
        }

        private void InitIconForGroupTypes(IMasterCopyInitializer initializer, ICoreObject singleTypeObject = null)
        {
            ImageResource icon = singleTypeObject != null
                ? GetIconAdapter(singleTypeObject)
                : new ImageResource(Dlcs.SafetyTiaDllName,
                    "Siemens.Simatic.Safety.Tia.FailsafeUserFeedback",
                    ICOPEProgramBlockGenericFailsafe);

            // Every group icon carries the multiple-master-copy overlay, including the icon of a
            // single shared type.
            ImageResource newIcon = MergeImageWitOverlayLibraryMultipleMasterCopyIcon(icon);
            initializer.SetBitmapImage(newIcon.Bitmap(new Size(16, 16).LogicalToDeviceSize()));
        }

        private ImageResource GetIconAdapter(ICoreObject coreObject)
        {
            // default icon for failsafe types
            IconParts iconParts = IconParts.Library;
            // Library icon parts with the OK state allowed are the default for failsafe types.
            bool isOKStateAllowed = true;

            if (coreObject.IsTypeOf(typeof (UserTypeData)) && IsFUdt(coreObject))
            {
                // Failsafe user data types add the Other part and suppress the OK state.
                iconParts |= IconParts.Other;
                isOKStateAllowed = false;
            }

            return m_IconService.GetIcon(CommonExtensions.GetService<IBrowsable>(coreObject), iconParts, isOKStateAllowed);
        }

        private ImageResource MergeImageWitOverlayLibraryMultipleMasterCopyIcon(ImageResource imageResource)
        {
            ImageResource overlayImageResource = new ImageResource(Dlcs.SafetyTiaDllName,
                "Siemens.Simatic.Safety.Tia.FailsafeUserFeedback", ICOPEOverlayLibraryMultipleMasterCopy);

            return m_IconService.Merge(imageResource, overlayImageResource);
        }

        private string GetName(ICoreObject obj)
        {
            IFolder instance = null;
            // Only folders are wrapped; anything else, or a failed wrap, yields an empty name.
            if (obj.IsTypeOf(typeof (FolderData)))
                m_FailsafeObjectFactory.TryCreate(obj, out instance);
            if (instance == null)
                return string.Empty;
            return instance.Name;
        }
        #endregion Private member functions
    }
}
