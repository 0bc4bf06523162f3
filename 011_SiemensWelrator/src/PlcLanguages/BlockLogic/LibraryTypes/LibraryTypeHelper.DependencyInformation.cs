using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.CommonServices.Library;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Model;
using ICommandProcessor = Siemens.Automation.CommonServices.ICommandProcessor;
using ICommand = Siemens.Automation.CommonServices.ICommand;
using Siemens.Welrator.PlcLanguages.BlockLogic.Diagnostics;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.Lang.Build.DOL;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Make.CompileServiceConnector;
using Siemens.Automation.CommonServices.Library.CommandHandling;
using Siemens.Presentation.DifferencingServices.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Diagnostics.Configuration;
using Siemens.Automation.DomainModel.Internal;
using Siemens.Welrator.Lang.Core;
using Siemens.Welrator.Lang.Documents.DynamicDocuments;
using Siemens.Welrator.PlcLanguages.BlockLogic.Diagnostics.Services.Compile;
using Platform = Siemens.Welrator.Lang.Platform;
using PlatformInternal = Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Automation.Utilities.ActivationController;
using Siemens.Automation.ConfigurationFramework;
using Siemens.Automation.ConfigurationFramework.ConfigurationContainerService;
using Siemens.Welrator.Lang.Documents;
using Siemens.Welrator.Lang.Compile.Make;
using Omt;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.OM;
using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Provides helper methods for library type commands
    /// </summary>
    public static partial class LibraryTypeHelper
    {
        #region Public members

        /// <summary>
        /// Retrieves dependency information from this version object and all its dependencies and stores them in a dictionary using the key of the 
        /// identifier name.
        /// </summary>
        /// <param name="versionObject">The version object</param>
        /// <returns>Returns a dictionary of all dependencies using the key of the identifier name.</returns>
        public static IDictionary<string, IDependencyInformationContainer> RetrieveDependencyInformationFromVersion(ILogicObject versionObject)
        {
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            // Create dictionary for storing of the dependency information
            IDictionary<string, IDependencyInformationContainer> dependencyInformationDictionary
                = new PEDictionary<string, IDependencyInformationContainer>();

            // The cast is not checked; an object that is not an IVersionObject fails on the first
            // member access below.
            IVersionObject versionObjectCast = versionObject as IVersionObject;

            // Loop over all version dependencies           
            foreach (IVersionObject dependency in versionObjectCast.GetDependencies())
            {
                IEnumerable<string> identifierNames;
                // Every dependency returned by GetDependencies must have at least one identifier
                // name registered; a missing entry means the identifier map and the dependency
                // list disagree, so the method fails rather than write incomplete information.
                if (!versionObjectCast.DependencyIdentifiers.TryGetKeys(dependency.Guid, out identifierNames))
                {
                    throw new InvalidOperationException("The dependency being updated does not exist in DependencyIdentifiers. It indicates an error in PopulateDependencyIdentifiers logic.");
                }

                // Reset per dependency; an empty name is skipped below, so only named identifiers
                // reach the dictionary.
                string identName = string.Empty;
                foreach (string identifierName in identifierNames)
                {
                    // The dependency already existed before the update and has not been updated.
                    // Use the original dependency information.
                    DependencyIdentifierValue identifierInformation;
                    if (!versionObjectCast.DependencyIdentifiers.TryFind(identifierName, out identifierInformation))
                    {
                        throw new InvalidOperationException("Original dependency information not found in DependencyIdentifiers.");
                    }

                    string dependencyRole;
                    // The return value is ignored; if no role is found, dependencyRole keeps
                    // whatever TryGetRole leaves in it, and the comparison below decides which
                    // visible part supplies the name.
                    LibraryDependencyHelper.TryGetRole(identifierInformation.AdditionalDependencyInfo, out dependencyRole);
                    identName = identifierName;
                    string dependencyCustomerTypePartName;
                    // A role of None takes the name from the main visible part; any other role
                    // takes the role-specific visible part instead.
                    if (dependencyRole == LibraryDependencyHelper.DependencyRoleDefinition.None.ToString())
                    {
                        // cross-project dependencies do the resolution using the Name of the Crypt (attribute MainVisiblePart hold the name)
                        LibraryDependencyHelper.TryGetCrypticName(dependency.GetMainVisiblePartOfVersionObject().GetName(), out dependencyCustomerTypePartName);
                    }
                    else
                    {
                        // HW dependencies does the resolution using the name of the HWLibraryVersion                         
                        LibraryDependencyHelper.TryGetCrypticName(dependency.GetClientSpecificVisiblePartOfVersionObject(System.Guid.Empty, dependencyRole).GetName(), out dependencyCustomerTypePartName);
                    }

                    // Each identifier name of a dependency yields its own entry, all sharing the
                    // same version Guid, so one dependency can appear under several keys.
                    IDependencyInformationContainer dependencyInformationContainer
                        = new DependencyInformationContainer
                        {
                            IdentName = identName,
                            DependencyVersionGuid = dependency.Guid.ToString(),
                            DependencyCustomerTypePartName = dependencyCustomerTypePartName
                        };

                    // Add throws on a duplicate key, so two dependencies sharing one identifier
                    // name would stop the whole retrieval.
                    if (identName != string.Empty)
                    {
                        dependencyInformationDictionary.Add(identName, dependencyInformationContainer);
                    }
                }
            }

            // An empty dictionary is returned when the version has no dependencies.
            return dependencyInformationDictionary;
        }

        /// <summary>
        /// Fills the passed dependency information dictionary from the specified xml reader.
        /// </summary>
        /// <param name="xmlReader">The xml reader containing the dependency information</param>
        /// <param name="dependencyInformation">The dependency information.</param>
        public static void FillDependencyInformationDictionaryFromXmlReader(XmlReader xmlReader, IDictionary<string, IDependencyInformationContainer> dependencyInformation)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }

            if (dependencyInformation == null)
            {
                throw new ArgumentNullException("dependencyInformation");
            }

            // Reads to the end of the document; only start elements named by s_DependencyTagName
            // are used, all other nodes are passed over.
            while (xmlReader.Read())
            {
                if (xmlReader.IsStartElement())
                {
                    if (xmlReader.Name == s_DependencyTagName)
                    {
                        // Read the IDENT name of the block dependent to this version
                        string identName = xmlReader.GetAttribute(s_NameAttributeName);

                        // The first entry for an identifier name wins, both over entries already
                        // in the dictionary and over later duplicates in the XML. A dependency
                        // element without the name attribute gives a null key, which the
                        // dictionary will reject.
                        if (!dependencyInformation.ContainsKey(identName))
                        {
                            // Creates a dependency information object
                            IDependencyInformationContainer dependencyInformationContainer
                                = new DependencyInformationContainer
                                {
                                    IdentName = identName,
                                    DependencyVersionGuid = xmlReader.GetAttribute(s_ReferenceVGuidAttributeName),
                                    DependencyCustomerTypePartName = xmlReader.GetAttribute(s_ReferenceNameAttributeName),
                                };

                            // Adds the information to the dictionary using the IDENT name as key
                            dependencyInformation.Add(identName, dependencyInformationContainer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the dependency information in the specified version object.
        /// </summary>
        /// <param name="dependencyInformation">The dependency information dictionary..</param>
        /// <param name="versionObject">The version object to store the dependency information to</param>
        public static void StoreDependencyInformationOnVersionObject(IDictionary<string, IDependencyInformationContainer> dependencyInformation, ILogicObject versionObject)
        {
            if (dependencyInformation == null)
            {
                throw new ArgumentNullException("dependencyInformation");
            }

            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            // We need to add dependency information only if the operation has initially some dependency.
            if (dependencyInformation.Count > 0)
            {
                // Create an xml-blob containing all dependency information of the specific version
                CoreXmlBlob xmlBlob = CreateCoreXmlBlobFromDependencyInformation(dependencyInformation);

                // and write it to an expando attribute
                versionObject.CoreObject.SetExpandoAttribute("IecplLibTypeDependencies", xmlBlob);
            }
        }

        /// <summary>
        /// Creates a core xml blob from the dependency information dictionary.
        /// </summary>
        /// <param name="dependencyInformation">The dependency information dictionary.</param>
        /// <returns>The created core blob</returns>
        public static CoreXmlBlob CreateCoreXmlBlobFromDependencyInformation(IDictionary<string, IDependencyInformationContainer> dependencyInformation)
        {
            if (dependencyInformation == null)
            {
                throw new ArgumentNullException("dependencyInformation");
            }

            CoreXmlBlob coreXmlBlob = new CoreXmlBlob();

            //Get XML writer to write the data
            using (XmlWriter xmlWriter = coreXmlBlob.GetXmlWriter())
            {
                WriteXmlFromDependencyInformation(dependencyInformation, xmlWriter);
            }

            return coreXmlBlob;
        }

        /// <summary>
        /// Triggers to load the relevant time stamps on the visible part of the specified version object.
        /// </summary>
        /// <param name="versionObject">The version object</param>
        /// <param name="iecplFacade">The IECPLFacade</param>
        public static void TriggerLoadRelevantTimeStampOnVisiblePartOfVersion(ILogicObject versionObject, IIecplNavigationFacade iecplFacade)
        {
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            if (iecplFacade == null)
            {
                throw new ArgumentNullException("iecplFacade");
            }

            // Get the visible part and trigger
            ICoreObject visiblePart = versionObject.GetVisiblePartFromVersionObject();
            // A version without a visible part is skipped silently.
            if (visiblePart != null)
            {
                TriggerLoadRelevantTimeStampOnCoreObject(visiblePart, iecplFacade);
            }
        }

        /// <summary>
        /// Triggers to load the relevant time stamps on all instances residing within the project of the specified version object.
        /// </summary>
        /// <param name="versionObject">The version object</param>
        /// <param name="iecplFacade">The IECPLFacade</param>
        public static void TriggerLoadRelevantTimeStampOnInstancesOfVersionInProject(IVersionObject versionObject, IIecplNavigationFacade iecplFacade)
        {
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            if (iecplFacade == null)
            {
                throw new ArgumentNullException("iecplFacade");
            }

            // Get all instances in the project and trigger them
            //GetInstancesOnlyInProject does not work as expected with the TOM when the Library is a global one
            foreach (IInstanceObject instance in versionObject.GetInstancesInProject())
            {
                TriggerLoadRelevantTimeStampOnCoreObject(instance.CoreObject, iecplFacade);
            }
        }

        /// <summary>
        /// Triggers to load the relevant time stamps on the specified core object and its visible part.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="iecplFacade">The IECPLFacade</param>
        public static void TriggerLoadRelevantTimeStampOnCoreObject(ICoreObject coreObject, IIecplNavigationFacade iecplFacade)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            if (iecplFacade == null)
            {
                throw new ArgumentNullException("iecplFacade");
            }

            // Get the IECPL object and trigger
            IIECPLObject iecplObject = iecplFacade.GetIECPLObject(coreObject);
            // Objects that have no IECPL object are skipped silently.
            if (iecplObject != null)
            {
                TriggerLoadRelevantTimeStampOnCoreObject(iecplObject);
            }
        }

        /// <summary>
        /// Triggers to load the relevant time stamps on the specified IECPL object.
        /// </summary>
        /// <param name="iecplObject">The IECPL object</param>
        public static void TriggerLoadRelevantTimeStampOnCoreObject(IIECPLObject iecplObject)
        {
            if (iecplObject == null)
            {
                throw new ArgumentNullException("iecplObject");
            }
            // Set the updated time stamp of the IECPl object to a value different from DateTime.MinValue to avoid regenerate before compile
            iecplObject.TimeStamps.Set(TimestampType.Updated, new DateTime());
        }

        /// <summary>
        /// Finds the appropriate root folder for further action.
        /// </summary>
        /// <param name="scopeObject">A core object which defines the scope which is considered at the search</param>
        /// <param name="coreObject">The core object which should be placed</param>
        /// <returns>The root folder in which the core object should be placed</returns>
        public static IBrowsable FindAppropriateRootFolder(ICoreObject scopeObject, ICoreObject coreObject)
        {
            if (scopeObject == null)
            {
                throw new ArgumentNullException("scopeObject");
            }
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            IFolderService folderService = scopeObject.GetCommonService<IFolderService>();

            // The folder is chosen by the full type name of the object to be placed, within the
            // scope of scopeObject. A null result from the folder service would fail on the next
            // line.
            ICoreObject rootFolder = folderService.FindAppropriateFolder(scopeObject, coreObject.GetObjectType().FullName);

            return rootFolder.GetService<IBrowsable>();
        }

        /// <summary>
        /// Returns the system folder in the global library that is reserved for library types from the specified library.
        /// </summary>
        /// <param name="libraryCoreObject">The core object of the global library</param>
        /// <returns>The global library type system folder</returns>
        public static ICoreObject GetLibraryTypeSystemFolderFromLibrary(ICoreObject libraryCoreObject)
        {
            if (libraryCoreObject == null)
            {
                throw new ArgumentNullException("libraryCoreObject");
            }
            if (!libraryCoreObject.IsTypeOf(typeof(LibraryData)))
            {
                throw new ArgumentException("libraryCoreObject should be a type of LibraryData!");
            }

            ICoreObject libraryTypeSystemFolder = null;

            // MustStayInScope restricts the search to folders owned by this library.
            using(ICoreObjectCollection folders = libraryCoreObject.GetLinkedObjects(FolderParentData.Folders.Id, GetLinkedObjectsFlags.MustStayInScope))
            {
                if (folders != null && folders.Count > 0)
                {
                    // The loop stops at the first folder with the matching subtype; null is
                    // returned when the library has none.
                    for (int i = 0; libraryTypeSystemFolder == null && i < folders.Count; ++i)
                    {
                        ICoreObject folder = folders[i];
                        ICoreAttributes coreAttributes = folder.GetCoreAttributes();

                        // return the folder with the correct Subtype
                        if (coreAttributes.Subtype == "LibraryTypeSystemFolder")
                        {
                            libraryTypeSystemFolder = folder;
                        }
                    }
                }
            }

            return libraryTypeSystemFolder;
        }

        /// <summary>
        /// Returns the system folder in the global library that is reserved for library master copies from the specified library.
        /// </summary>
        /// <param name="libraryCoreObject">The core object of the global library</param>
        /// <returns>The global library master copy system folder</returns>
        public static ICoreObject GetMasterCopySystemFolderFromLibrary(ICoreObject libraryCoreObject)
        {
            if (libraryCoreObject == null)
            {
                throw new ArgumentNullException("libraryCoreObject");
            }
            if (!libraryCoreObject.IsTypeOf(typeof(LibraryData)))
            {
                throw new ArgumentException("libraryCoreObject should be a type of LibraryData!");
            }

            ICoreObject masterCopySystemFolder = null;

            using(ICoreObjectCollection folders = libraryCoreObject.GetLinkedObjects(FolderParentData.Folders.Id, GetLinkedObjectsFlags.MustStayInScope))
            {
                if (folders != null && folders.Count > 0)
                {
                    // Same search as for the type system folder, with a different subtype; the
                    // first match wins and null means none exists.
                    for (int i = 0; masterCopySystemFolder == null && i < folders.Count; ++i)
                    {
                        ICoreObject folder = folders[i];
                        ICoreAttributes coreAttributes = folder.GetCoreAttributes();

                        // return the folder with the correct Subtype
                        if (coreAttributes.Subtype == "LibraryMasterCopySystemFolder")
                        {
                            masterCopySystemFolder = folder;
                        }
                    }
                }
            }

            return masterCopySystemFolder;
        }

        /// <summary>
        /// Returns the by copy versions of the library's types (below its type system folder and its sub folders)
        /// that have no instance on the controller target.
        /// </summary>
        /// <param name="libraryContext">The context of the library</param>
        /// <param name="controllerTarget">The controller target to look for instances on</param>
        /// <returns>The versions without an instance on the controller target</returns>
        public static IList<IByCopyVersionObject> GetVersionsWithoutInstancesFromLibrary(ICoreContext libraryContext, ICoreObject controllerTarget)
        {
            if (libraryContext == null)
            {
                throw new ArgumentNullException("libraryContext");
            }
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            List<IByCopyVersionObject> versions = new List<IByCopyVersionObject>();
            ICoreObject libraryTypeSystemFolder = GetLibraryTypeSystemFolderFromLibrary(libraryContext.EnvironmentRootObject);
            if (libraryTypeSystemFolder != null)
            {
                AddVersionsWithoutInstances(libraryTypeSystemFolder, controllerTarget, versions);
            }
            return versions;
        }

        private static void AddVersionsWithoutInstances(ICoreObject folder, ICoreObject controllerTarget, List<IByCopyVersionObject> versions)
        {
            using (ICoreObjectCollection elements = folder.GetLinkedObjects(FolderData.AggregatedElements.Id))
            {
                foreach (ICoreObject element in elements)
                {
                    if (element.IsTypeOf(FolderData.FullName))
                    {
                        AddVersionsWithoutInstances(element, controllerTarget, versions);
                        continue;
                    }

                    ITypeObject typeObject = element.GetLogicObject<ITypeObject>();
                    if (typeObject != null)
                    {
                        versions.AddRange(typeObject.GetVersions().OfType<IByCopyVersionObject>()
                            .Where(version => !version.GetInstancesInside(controllerTarget).Any()));
                    }
                }
            }
        }

        /// <summary>
        /// Returns a folder that has the specified folder name from the specified controller target
        /// </summary>
        /// <param name="controllerTarget">The controller target</param>
        /// <param name="folderName">The folder name</param>
        /// <returns>The folder object</returns>
        public static ICoreObject GetFolderFromControllerTarget(ICoreObject controllerTarget, string folderName)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // An empty name is rejected the same way as null.
            if (string.IsNullOrEmpty(folderName))
            {
                throw new ArgumentNullException("folderName");
            }

            ICoreObject system = null;

            using (ICoreObjectCollection systems = controllerTarget.GetLinkedObjects(FolderParentData.Folders.Id, GetLinkedObjectsFlags.MustStayInScope))
            {
                // Matching uses exact, case-sensitive string equality on the folder name; the
                // first match wins.
                foreach (ICoreObject current in systems)
                {
                    if (current.GetName() == folderName)
                    {
                        system = current;
                        break;
                    }
                }
            }

            return system;
        }

        /// <summary>
        /// Creates the library instantiate command
        /// </summary>
        /// <param name="commandProcessor">The command processor</param>
        /// <param name="targetFolder">The target folder</param>
        /// <param name="sourceObject">The source object</param>
        /// <returns>The command</returns>
        public static ICommand CreateLibraryInstantiateCommand(ICommandProcessor commandProcessor, IBrowsable targetFolder,
            IBrowsable sourceObject)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            if (targetFolder == null)
            {
                throw new ArgumentNullException("targetFolder");
            }

            if (sourceObject == null)
            {
                throw new ArgumentNullException("sourceObject");
            }

            InstantiateWithPathCommandData data = new InstantiateWithPathCommandData(targetFolder, sourceObject);

            return data.CreateCommand(commandProcessor);
        }

        /// <summary>
        /// Gets the controller target from the project device.
        /// </summary>
        /// <param name="projectDevice">The project device.</param>
        /// <returns>The found controller target or null</returns>
        public static ICoreObject GetControllerTargetFromProjectDevice(ICoreObject projectDevice)
        {
            if (projectDevice == null)
            {
                throw new ArgumentNullException("projectDevice");
            }

            ICoreObject target = null;

            // A controller target passed in is returned as is.
            if (projectDevice.IsTypeOf(ControllerTargetData.FullName))
            {
                target = projectDevice;
            }
            else if (projectDevice.IsTypeOf(DeviceData.FullName) || projectDevice.IsTypeOf(DeviceItemData.FullName))
            {
                // First only the direct device items are checked, so a target at a shallower level
                // is preferred over one nested deeper.
                using (ICoreObjectCollection deviceItems = projectDevice.GetLinkedObjects(HWObjectData.DeviceItems.Id, GetLinkedObjectsFlags.MustStayInScope))
                {
                    foreach (ICoreObject deviceItem in deviceItems)
                    {
                        if (deviceItem.IsTypeOf(ControllerTargetData.FullName))
                        {
                            target = deviceItem;
                            break;
                        }
                    }

                    // Only when no direct child is a target does the search go down recursively,
                    // depth first, in item order. Any other object type gives null.
                    if (target == null)
                    {
                        foreach (ICoreObject deviceItem in deviceItems)
                        {
                            target = GetControllerTargetFromProjectDevice(deviceItem);

                            if (target != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return target;
        }

        /// <summary>
        /// Returns a list of the supported IecplPackageContainers from the specified controller target
        /// </summary>
        /// <param name="controllerTarget">The controller target</param>
        /// <returns>List of package container</returns>
        public static IList<IPackageContainer> GetIecplPackageContainersFromTarget(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            List<IPackageContainer> packageContainers = new List<IPackageContainer>();

            //Calculate package container name for target
            ITargetInfoContainer targetInfo = controllerTarget.GetTargetInfo();

            Version compatibilityVersion = targetInfo.CompatibilityVersion.ToVersion();

            // The package name depends on both the compatibility version and the PLC scope of the
            // target.
            string packageName = ReleaseManagementUtils.CalculatePackageContainer(compatibilityVersion, targetInfo.PlcScope);

            IPackageContainerService packageContainerService = controllerTarget.GetCommonService<IPackageContainerService>();

            // Only package version 2.0.0.0.0 is looked for; if it does not exist the list is
            // returned empty rather than null.
            if (packageContainerService.PackageContainerExists(packageName, new PackageVersion("2.0.0.0.0")))
            {
                IPackageContainer plcArtifactsPackageContainer = packageContainerService.GetPackageContainer(packageName,
                    new PackageVersion("2.0.0.0.0"));
                packageContainers.Add(plcArtifactsPackageContainer);
            }

            return packageContainers;
        }

        /// <summary>
        /// Changes the product type of a specified controller target to unspecific. 
        /// This is needed when moving/copying a controller target into a library to avoid having a library with "CPU 6ES7 613-1AB00-0AA0"
        /// </summary>
        /// <param name="controllerTarget">the controller target to be changed</param>
        public static void ChangeS7ControllerTargetToUnspecific(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            if (controllerTarget.IsTypeOf(S7ControllerTargetData.FullName))
            {
                // The cache is loaded before the type change so it can be refreshed below for the
                // changed target.
                IMddPersistentCache mddPersistentCache = controllerTarget.LoadDlc<IMddPersistentCache>("Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache");
                string mlfb = LibraryTypeHelper.GetLibraryPLCFirmwareVersionUncached(controllerTarget, mddPersistentCache);
                // The order number is overwritten only when both the firmware value and the order
                // number are known; otherwise only the cache refresh below runs.
                if (!string.IsNullOrEmpty(mlfb))
                {
                    string orderNumber = LibraryTypeHelper.GetLibraryPLCOrderNumber(controllerTarget);
                    if (!string.IsNullOrEmpty(orderNumber))
                    {
                        IControllerTypeSubstituteHelper cTSHelper = controllerTarget.LoadDlc<IControllerTypeSubstituteHelper>(s_ControllerTypeSubstituteHelperDLCId);
                        // Overwrites order number and firmware with generic %%
                        cTSHelper.SetShellConfigObjectType(controllerTarget, orderNumber, mlfb);
                        // Updates and reloads the MDD persistent cache for this controller target
                        ITargetInfoCacheInternal tic = controllerTarget.GetCommonService<ITargetInfoCacheInternal>();
                        // The target info cache must be updated after the object type changes so
                        // later lookups see the new type.
                        tic.UpdateTargetInfoCache(controllerTarget, MddVersionUpdateEventAction.UpdateDependingProjectVersion_ChangeDetected);
                    }
                }
                // In case the Plc was already substituted, a new Dependency item has to be added. This might also open a new config file dialog in case EDFL is required
                mddPersistentCache.UpdatePersistentCache_OfChangedTarget(controllerTarget);
            }
        }

        /// <summary>
        /// Returns the associated master copy core object of the visible part if instance is visible version
        /// </summary>
        /// <param name="coreObject">The core object which is a visible part</param>
        /// <returns>the master copy core object if core object is an instance version</returns>
        public static ICoreObject GetMasterCopyOfVisiblePart(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            using (ICoreObjectCollection visiblePartTyps = coreObject.TryGetLinkedObjects(CoreObject.VisiblePartInverse.Id, GetLinkedObjectsFlags.MustStayInScope))
            {
                // Only the first linked object is checked; if it is not a library master copy,
                // null is returned even when further links exist.
                if (visiblePartTyps == null || visiblePartTyps.Count == 0 || !visiblePartTyps[0].IsTypeOf(typeof(LibraryMasterCopyData)))
                {
                    return null;
                }

                return visiblePartTyps[0];
            }
        }

        /// <summary>
        /// Trigger create of the ident dependency Document of all depending library type instances
        /// </summary>
        /// <param name="block">The instance object</param>
        /// <param name="makeContext">The make context</param>
        /// <param name="iecplFacade">The iecpl facade</param>
        /// <returns>make state</returns>
        public static MakeState RecreateDependenciesForLibraryTypeInstances(ICoreObject block, IMakeContext makeContext, IIecplFacade iecplFacade)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            if (makeContext == null)
            {
                throw new ArgumentNullException("makeContext");
            }
            if (iecplFacade == null)
            {
                throw new ArgumentNullException("iecplFacade");
            }

            IByCopyInstanceObject libraryTypeInstance;
            // Blocks that are not released library type instances need no dependency work and
            // count as complete.
            if (!block.IsReleasedLibraryTypeInstance(out libraryTypeInstance))
            {
                return MakeState.AllRequiredBlocksAreCreated;
            }

            IMakeSelection makeSelection = makeContext.Selection;
            // A consistent compile passes null to cover all objects; otherwise only the selected
            // objects count.
            IList<ICoreObject> relevantObjects = makeSelection.IsConsistentCompile ? null : makeSelection.SelectedObjects;
            bool success;
            bool noCrossDependencyFound = ReCreateDependenciesForLibraryTypeInstances(new IByCopyInstanceObject[] {libraryTypeInstance}, relevantObjects, makeContext, iecplFacade, out success);

            // A failed re-creation cancels the make before the cross dependency result is looked
            // at.
            if (!success)
            {
                return MakeState.MakeCanceled_WaitForTestSet;
            }

            // The result is inverted by name: when the call reports that no cross dependency was
            // found, all required blocks count as created; otherwise blocks are missing.
            if (!noCrossDependencyFound)
            {
                return MakeState.AllRequiredBlocksAreCreated;
            }

            return MakeState.BlocksAreMissing;
        }

        /// <summary>
        /// Checks if the given block is a released instance which has user blocks in static interface
        /// </summary>
        /// <param name="coreObject">The library type instance object</param>   
        /// <param name="makeContext">The make context</param>   
        /// <returns>true if its a released instance with user blocks otherwise false. Will be checked calls exists.</returns>
        public static bool CheckForUserBlockCalls(ICoreObject coreObject, IMakeContext makeContext)
        {
            IByCopyInstanceObject libraryTypeInstance;
            // A null coreObject is not checked here, unlike the other public methods.
            if (!coreObject.IsReleasedLibraryTypeInstance(out libraryTypeInstance))
            {
                return false;
            }
            DependencyCheckResult dependencyCheckResult = CheckForUserBlockCallsPrivate(libraryTypeInstance);
            // Calls to user blocks are checked first; when found, only this message is logged and
            // the package check result is not reported, even if both flags are set.
            if ((dependencyCheckResult.DependencyCheckType & DependencyCheckType.CheckNamespaceOfTargetArtifactBlock) != 0)
            {
                IIECPLObject iecplObjectToLog = libraryTypeInstance.CoreObject.GetIECPLObject();
                // Without a make context the check still returns its result but logs nothing.
                if (makeContext != null)
                {
                    // The message parameters are the instance name and a comma-separated list of
                    // the user blocks it calls.
                    MessageCellParameters messageCellParameters = new MessageCellParameters(makeContext.Log.EditObject(iecplObjectToLog), new object[] { iecplObjectToLog.Name, string.Join(",", dependencyCheckResult.AggregatedBlockNames) });
                    ((IMakeDynamicParamBasedLogging)makeContext.Log).LogMessage(iecplObjectToLog, "BL_COMPILE_INSTANCE_CALLS_NOTINSTANCE", messageCellParameters);
                }
                return true;               
            }
            if ((dependencyCheckResult.DependencyCheckType & DependencyCheckType.CheckPackageAndProvider) != 0)
            {                           
                if (makeContext != null)
                {
                    makeContext.Log.LogSingleMessage(libraryTypeInstance.CoreObject.GetIECPLObject(), "BL_CONTAINS_WRONG_DEPENDENCY");
                }
                return true;
                
            }
            return false;
        }

        /// <summary>
        /// Checks if the given block is a released instance which has user blocks in static interface
        /// </summary>
        /// <param name="coreObject">The library type instance object</param>    
        /// <returns>The dependency check modes and user block names based on the given checks.</returns>
        public static DependencyCheckResult CheckForUserBlockCalls(ICoreObject coreObject)
        {
            IByCopyInstanceObject libraryTypeInstance;
            if (!coreObject.IsReleasedLibraryTypeInstance(out libraryTypeInstance))
            {
                return new DependencyCheckResult(DependencyCheckType.None);
            }
            return CheckForUserBlockCallsPrivate(libraryTypeInstance);           
        }

        /// <summary>
        /// Checks if the given block is a released instance which has user blocks in static interface
        /// </summary>
        /// <param name="instanceObject">The library type instance object</param>
        /// <returns>The dependency check modes and user block names based on the given checks.</returns>
        private static DependencyCheckResult CheckForUserBlockCallsPrivate(IByCopyInstanceObject instanceObject)
        {
            // The dependency cache is refreshed first so the dependency list below is current.
            instanceObject.GetDependencyProvider().RefreshCacheIfActive();
            DependencyCheckResult dependencyCheckResult = new DependencyCheckResult(DependencyCheckType.None,new List<string>());
            foreach (IByCopyInstanceObject dependentInstance in instanceObject.GetDependencies())
            {
                // A dependency that is a user block is flagged and excluded from build; the
                // version check below is skipped for it.
                bool isCallToUserBlock = IsCallToUserBlockExists(dependentInstance);
                if (isCallToUserBlock)
                {
                    IIECPLObject dependentIecplObject = dependentInstance.CoreObject.GetIECPLObject();
                    if(dependentIecplObject != null)
                    {
                        // The offending block is kept out of the make; a dependency with no IECPL
                        // object is still recorded as a fault.
                        dependentIecplObject.BuildInfo.SetMakeBlock(false);
                    }
                    dependencyCheckResult.AggregatedBlockNames.Add(dependentInstance.CoreObject.GetName());
                    dependencyCheckResult.DependencyCheckType |= DependencyCheckType.CheckNamespaceOfTargetArtifactBlock;
                    continue;
                }

                IVersionObject lodInstanceVersionObject;
                // Only dependencies that have a library version are checked against the version's
                // declared dependencies; others without a version pass here.
                bool isLod = dependentInstance.TryGetVersion(out lodInstanceVersionObject);
                bool validDependencyToGod = false;
                if (isLod)
                {
                    Guid lodInstanceTypeGuid = lodInstanceVersionObject.GetTypeObject().Guid;
                    //Find the matching dependent LOD version (same type object)
                    foreach (IVersionObject dependentVersion in instanceObject.GetVersion().GetDependencies())
                    {
                        Guid dependentGodTypeObjectGuid = dependentVersion.GetTypeObject().Guid;

                        if (lodInstanceTypeGuid.Equals(dependentGodTypeObjectGuid))
                        {
                            validDependencyToGod = true;
                            break;

                        }
                    }
                    // A versioned dependency whose type is not among the declared ones is kept out
                    // of the make and flags a package and provider fault. Its name is not added to
                    // the aggregated list.
                    if (!validDependencyToGod)
                    {
                        IIECPLObject dependentIecplObject = dependentInstance.CoreObject.GetIECPLObject();
                        if (dependentIecplObject != null)
                        {
                            dependentIecplObject.BuildInfo.SetMakeBlock(false);
                        }
                        dependencyCheckResult.DependencyCheckType |= DependencyCheckType.CheckPackageAndProvider;
                    }
                }
            }
            return dependencyCheckResult;
        }

        private static string FindIdentNameofDependencyDocument(ICoreObject sourceCoreObject, ICoreObject dependencyInstanceCoreObject)
        {
            // Returns the name of the first document dependency whose block equals the given
            // instance, or null when none does.
            foreach (TypeLibElementDependency dependency in GetDocumentDependencies(sourceCoreObject))
            {
                if (dependencyInstanceCoreObject.Equals(dependency.GetBlock()))
                {
                    return dependency.Name;
                }
            }
            return null;
        }

        /// <summary>
        /// checks if user block calls
        /// </summary>
        /// <param name="dependentInstance">dependent instance</param>
        /// <returns>true if user block calls with same name exists else false</returns>
        private static bool IsCallToUserBlockExists(IByCopyInstanceObject dependentInstance)
        {
            bool isCallToUserBlock;
            // A by-copy instance that exists for the same core object but has no version counts as
            // a call to a user block; a null result means no such call.
            IByCopyInstanceObject nameMatchCopyInstanceObject = dependentInstance.CoreObject.GetByCopyInstanceObjectFromInstanceCoreObject();
            isCallToUserBlock = nameMatchCopyInstanceObject != null && !nameMatchCopyInstanceObject.HasVersion();
            return isCallToUserBlock;
        }
        #endregion Public members

    }
}
