/*
 * Answers questions about core objects that are instances of user library types: whether they are
 * instances at all, whether they are released or in work, which type and version they come from,
 * and whether their dependencies still match the library. Most methods start from
 * IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject and rely on the result only
 * when HasVersion is true. Some then fall back to the VisiblePartInverse link or to the library
 * browser. Lookups by name walk a version's DependencyIdentifiers, where an identifier with the
 * TypeDependency role overrides the type name. Change detection compares fingerprints, recomputing
 * any stored one that is not valid, and then compares tracking GUIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics.Browsing;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using Siemens.Automation.Basics;

using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.LibraryTypes
{
    public static class IecplLibraryTypeHelperInternal
    {
        /// <summary>
        /// Resolves the GUIDs through the versioned by-copy instance first, then through the object
        /// reached by the VisiblePartInverse link unless that object is exactly a
        /// LibraryMasterCopyData. Returns false with both GUIDs set to Guid.Empty when neither path
        /// applies.
        /// </summary>
        public static bool TryGetTypeAndVersionGuidFromUserLibInstance(ICoreObject coreObject, out Guid typeGuid, out Guid versionGuid)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            IByCopyInstanceObject dbInstance = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(coreObject);
            ICoreObject coreObjVisiblePart;

            // An instance that has a version but yields a null version or type object throws
            // instead of returning false.
            if (dbInstance != null && dbInstance.HasVersion())
            {
                IVersionObject versionObject = dbInstance.GetVersion();

                if (versionObject == null)
                {
                    throw new InvalidOperationException("Failed to get IVersionObject of user lib type of " + IecplUtilities.GetIECPLObject(coreObject).Name);
                }

                ITypeObject typeObject = versionObject.GetTypeObject();

                if (typeObject == null)
                {
                    throw new InvalidOperationException("Failed to get ITypeObject of user lib type of " + IecplUtilities.GetIECPLObject(coreObject).Name);
                }

                versionGuid = versionObject.Guid;
                typeGuid = typeObject.Guid;

                return true;
            }
            else if ((coreObjVisiblePart = coreObject.GetLinkedObject(CoreObject.VisiblePartInverse)) != null &&
                    !coreObjVisiblePart.IsExactTypeOf(LibraryMasterCopyData.TypeId))
            {
                // Here the version comes from the visible part's IVersionObject service rather
                // than from an instance object; the exact-type test above keeps master copies out
                // of this path.
                IVersionObject versionObject = coreObjVisiblePart.AccessService<IVersionObject>();
                ITypeObject typeObject = versionObject.GetTypeObject();

                typeGuid = typeObject.Guid;
                versionGuid = versionObject.Guid;

                return true;
            }

            typeGuid = Guid.Empty;
            versionGuid = Guid.Empty;

            return false;
        }

        public static bool IsUserLibType(ICoreObject coreObject, bool dbAware = false)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // With dbAware set, a data block is replaced by its source block, so an instance DB
            // counts as a library type when its source does; if no source is found, the DB itself
            // is checked.
            if (dbAware && coreObject.GetObjectType().IsTypeOf(DataBlockData.FullName))
            {
                ICoreObject source = coreObject.GetSourceBlockOfIDB(true);
                if (source != null)
                {
                    coreObject = source;
                }
            }

            IByCopyInstanceObject dbInstance = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(coreObject);

            if (dbInstance != null && dbInstance.HasVersion())
            {
                return true;
            }

            // Objects without a versioned instance still count when their context is a user
            // library document.
            return coreObject.Context.EnvironmentType == EnvironmentType.UserLibraryDocument;
        }

        /// <summary>
        /// Takes the version from the starter's versioned instance or, failing that, from the
        /// library version of the object reached by the VisiblePartInverse link. It searches only
        /// when that version is an IByCopyVersionObject and returns null in every other case; an
        /// empty name throws ArgumentNullException just like a null one.
        /// </summary>
        public static ICoreObject FindDependencyByName(ICoreObject starterCoreObject, String objectName)
        {
            if (starterCoreObject == null)
            {
                throw new ArgumentNullException("starterCoreObject");
            }

            if (String.IsNullOrEmpty(objectName))
            {
                throw new ArgumentNullException("objectName");
            }

            ICoreObject dependencyCoreObject = null;
            IVersionObject versionObject = null;
            IByCopyInstanceObject instanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(starterCoreObject);

            if (instanceObject != null && instanceObject.HasVersion())
            {
                versionObject = instanceObject.GetVersion();
            }
            else
            {
                ICoreObject mainCoreObject = starterCoreObject.GetLinkedObject(CoreObject.VisiblePartInverse, (GetLinkedObjectsFlags)3);

                if (mainCoreObject != null)
                {
                    versionObject = IecplLibraryTypeHelper.GetVersionObjectForCoreObjectInLibrary(mainCoreObject, true);
                }
            }

            var byCopyVersionObject = versionObject as IByCopyVersionObject;

            if (byCopyVersionObject != null)
            {
                dependencyCoreObject = FindDepencencyOfVersionByNameRecursive(byCopyVersionObject, objectName);
            }

            return dependencyCoreObject;
        }

        /// <summary>
        /// Overload that discards the instance out parameter.
        /// </summary>
        public static bool IsReleasedLibraryTypeInstance(this ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            IByCopyInstanceObject instance;
            return IsReleasedLibraryTypeInstance(coreObject, out instance);
        }

        public static bool IsInWorkLibraryTypeInstance(ICoreObject coreObject)
        {
            IByCopyInstanceObject dbInstance = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(coreObject);

            // True only for an instance that has a version and reports IsInWork; objects without a
            // by-copy instance or version give false.
            if (dbInstance != null && dbInstance.HasVersion() && dbInstance.IsInWork())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Return if the current core object is an instance of a released library type or not.
        /// If yes, it puts the IInstanceObject in the input instance. If no, the instance is null.
        /// </summary>
        /// <param name="coreObject"></param>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static bool IsReleasedLibraryTypeInstance(this ICoreObject coreObject, out IByCopyInstanceObject instance)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            var isReleasedLibraryTypeInstance = false;
            instance = null;

            IByCopyInstanceObject dbInstance = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(coreObject);

            // Among versioned instances, released is the exact complement of in work; an object
            // without a by-copy instance or version is neither.
            if (dbInstance != null && dbInstance.HasVersion() && !dbInstance.IsInWork())
            {
                isReleasedLibraryTypeInstance = true;
                instance = dbInstance;
            }

            return isReleasedLibraryTypeInstance;
        }

        /// <summary>
        /// Resolves the instance's version and delegates to the version overload. Returns null when
        /// the object is not a versioned by-copy instance or its version is not an
        /// IByCopyVersionObject.
        /// </summary>
        public static ICoreObject FindMissingDependencyInProjectLibrary(this ICoreObject instanceCoreObject, String name, DateTime instanceStructureModified = default(DateTime))
        {
            if (instanceCoreObject == null)
            {
                throw new ArgumentNullException("instanceCoreObject");
            }

            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            ICoreObject missingDependency = null;
            IByCopyInstanceObject instance = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(instanceCoreObject);

            if (instance != null && instance.HasVersion())
            {
                var dependentVersion = instance.GetVersion() as IByCopyVersionObject;

                if (dependentVersion != null)
                {
                    missingDependency = FindMissingDependencyInProjectLibrary(dependentVersion, name, instanceStructureModified);
                }
            }

            return missingDependency;
        }

        /// <summary>
        /// Walks every dependency of the version regardless of its state and asks
        /// GetMainVisiblePart whether that dependency version matches by name or by structure
        /// timestamp. The first match is returned, and null when nothing matches; every dependency
        /// must already be registered in DependencyIdentifiers, otherwise the method throws.
        /// </summary>
        public static ICoreObject FindMissingDependencyInProjectLibrary(IByCopyVersionObject versionObject, String name, DateTime structureModified = default(DateTime))
        {
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // The library browser is loaded once per call and reused for each dependency lookup.
            var libraryBrowser = versionObject.CoreObject.LoadDlc<ILibraryBrowser>("Siemens.Automation.CommonServices.Library.LibraryBrowserDlc");

            foreach (ICoreObject recentDependency in ((IByCopyIecplVersionLogicObject)versionObject).GetDependenciesIndependentOfState())
            {
                IVersionObject recentVersion = recentDependency.GetService<IVersionObject>();
                IEnumerable<string> customDependencyIdentNames;

                if (!versionObject.DependencyIdentifiers.TryGetKeys(recentVersion.Guid, out customDependencyIdentNames))
                {
                    throw new InvalidOperationException("The dependency being updated does not exist in DependencyIdentifiers. It indicates an error in PopulateDependencyIdentifiers logic.");
                }

                // The type's name is the default identifying name; a custom identifier with the
                // TypeDependency role replaces it below, and when several identifiers have that
                // role, the last one enumerated wins.
                string dependencyIdentName = recentVersion.GetTypeObject().CoreObject.GetName();
                string dependencyVersionGuid = recentVersion.Guid.ToString();

                foreach (string oldDependencyIdentName in customDependencyIdentNames)
                {
                    DependencyIdentifierValue oldVal;

                    if (!versionObject.DependencyIdentifiers.TryFind(oldDependencyIdentName, out oldVal))
                    {
                        throw new InvalidOperationException("Original dependency information not found in DependencyIdentifiers.");
                    }

                    string role;
                    // The role is compared against the TypeDependency enum value written as a
                    // decimal string.
                    LibraryDependencyHelper.TryGetRole(oldVal.AdditionalDependencyInfo, out role);

                    if (role == ((int)LibraryDependencyRole.TypeDependency).ToString())
                    {
                        dependencyIdentName = oldDependencyIdentName; // This is used and takes precedence across all old iterators
                    }
                }

                ICoreObject coreObject;
                // The version GUID was turned into a string above and is parsed back inside
                // GetMainVisiblePart.
                if (GetMainVisiblePart(name, structureModified, libraryBrowser, dependencyVersionGuid, dependencyIdentName, out coreObject))
                {
                    return coreObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Succeeds only if the browser knows the version GUID and either the identifying name
        /// equals name (ordinal and case-sensitive) or a non-default structureModified equals the
        /// visible part's StructureModified. Example: with name "Motor" and identifier "motor", the
        /// name test fails, so only a matching timestamp can still select the part.
        /// </summary>
        private static bool GetMainVisiblePart(string name, DateTime structureModified, ILibraryBrowser libraryBrowser, string dependencyVersionGuid, string dependencyIdentName, out ICoreObject coreObject)
        {
            coreObject = null;
            IVersionObject io;

            if (libraryBrowser.TryGetVersionByGuid(Guid.Parse(dependencyVersionGuid), out io))
            {
                ICoreObject mainVisiblePart = io.GetMainVisiblePartOfVersionObject();

                if (dependencyIdentName == name)
                {
                    coreObject = mainVisiblePart;
                    return true;
                }
                else if (!structureModified.IsDefault() && mainVisiblePart.GetAttributeSet<ITimestampData>().StructureModified == structureModified)
                {
                    coreObject = mainVisiblePart;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if the actual dependency used for an instance is the default version or a newer version
        /// </summary>
        /// <param name="block">IByCopy library instance</param>
        /// <returns>true if the version of the dependency is the default version, else false</returns>
        public static bool IsDefaultVersion(ICoreObject block)
        {
            // Blocks that are not released instances, including in-work ones, count as default.
            bool isDefaultVersion = true;

            IByCopyInstanceObject iByCopyInstanceObject;

            if (IsReleasedLibraryTypeInstance(block, out iByCopyInstanceObject))
            {
                isDefaultVersion = iByCopyInstanceObject.GetVersion().IsDefaultVersion();
            }

            return isDefaultVersion;
        }

        /// <summary>
        /// Joins the names of dependencies whose IsDefaultVersion check is false, each followed by
        /// ", ". Example: dependencies A (default), B and C (non-default) give "B, C, ". The result
        /// is null when the block has no versioned instance or every dependency is default.
        /// </summary>
        public static String GetNonDefaultDependenciesNames(ICoreObject block)
        {
            String nonDefaultDependency = null;

            IByCopyInstanceObject libraryInstance = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(block);

            if (libraryInstance != null && libraryInstance.HasVersion())
            {
                foreach (IInstanceObject dependency in libraryInstance.GetDependencies())
                {
                    if (!IsDefaultVersion(dependency.CoreObject))
                    {
                        // Appending to a null string in C# treats the null as empty, so the first
                        // name starts the list.
                        nonDefaultDependency += dependency.CoreObject.GetName() + ", ";
                    }
                }
            }

            return nonDefaultDependency;
        }

        /// <summary>
        /// Replaces the first part of the dependent root that equals the old root with the new
        /// root, then refreshes the block interface's cached sub-part at the same index so the two
        /// stay aligned. Nothing changes if the dependent has no library root part or no part
        /// equals the old root. If the block interface is missing, the part is still replaced but
        /// the cache refresh is skipped.
        /// </summary>
        public static void UpdateDependentRootForCompatibleChange(ICoreObject newCoreObject, ICoreObject oldCoreObject, ICoreObject dependentCoreObject)
        {
            ICoreObject dependentBlock = dependentCoreObject.GetLibraryRootPart();

            if (dependentBlock == null)
            {
                return;
            }

            ICoreObject oldBlock = oldCoreObject.GetLibraryRootPart();
            ICoreObject newBlock = newCoreObject.GetLibraryRootPart();

            using (ICoreObjectCollection parts = dependentBlock.GetParts())
            {
                for (int i = 0; i < parts.Count; i++)
                {
                    if (parts[i] != null && parts[i].Equals(oldBlock))
                    {
                        parts[i] = newBlock;

                        IBLBlockInterfaceInternal internalBlockInterface = dependentCoreObject.GetBlockInterfaceInternal();

                        if (internalBlockInterface == null)
                        {
                            return;
                        }

                        internalBlockInterface.RefreshCachedSubPart(i, newBlock);

                        // Only the first matching part is replaced.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Looks through the version's direct dependencies for an identifier equal to objectName,
        /// ignoring case under the invariant culture. For a match, it returns the visible part of
        /// the depended-on version whose VersionGuid equals that dependency's GUID. If no direct
        /// dependency gives a result, it descends into each depended-on version in turn and returns
        /// the first hit.
        /// </summary>
        private static ICoreObject FindDepencencyOfVersionByNameRecursive(IByCopyVersionObject versionObject, String objectName)
        {
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            if (String.IsNullOrEmpty(objectName))
            {
                throw new ArgumentNullException("objectName");
            }

            ICoreObject dependencyCoreObject = null;
            // A matching identifier is resolved to a visible part only through this set of
            // depended-on versions.
            IEnumerable<IByCopyVersionObject> parentVersions = versionObject.GetVersionsWhichThisVersionDependsOn();

            foreach (IVersionObject recentDependency in ((IVersionObject)versionObject).GetDependencies())
            {
                IEnumerable<string> customDependencyIdentNames;

                if (!((IVersionObject)versionObject).DependencyIdentifiers.TryGetKeys(recentDependency.Guid, out customDependencyIdentNames))
                {
                    throw new InvalidOperationException("The dependency being updated does not exist in DependencyIdentifiers. It indicates an error in PopulateDependencyIdentifiers logic.");
                }

                // Unlike the project-library search, no type name serves as a fallback, so only
                // names taken from TypeDependency identifiers can match objectName.
                string dependencyIdentName = string.Empty;
                string dependencyVersionGuid = recentDependency.Guid.ToString();

                foreach (string oldDependencyIdentName in customDependencyIdentNames)
                {
                    DependencyIdentifierValue oldVal;

                    if (!((IVersionObject)versionObject).DependencyIdentifiers.TryFind(oldDependencyIdentName, out oldVal))
                    {
                        throw new InvalidOperationException("Original dependency information not found in DependencyIdentifiers.");
                    }

                    string role;
                    LibraryDependencyHelper.TryGetRole(oldVal.AdditionalDependencyInfo, out role);

                    if (role == ((int)LibraryDependencyRole.TypeDependency).ToString())
                    {
                        dependencyIdentName = oldDependencyIdentName; // This is used and takes precedence across all old iterators
                    }

                    // The test runs inside the identifier loop, so the first matching identifier
                    // ends this dependency's scan. If its version is not among parentVersions, the
                    // result stays null but the scan still stops.
                    if (String.Compare(dependencyIdentName, objectName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        foreach (IByCopyVersionObject parentVer in parentVersions)
                        {
                            if (parentVer.CoreObject.GetAttributeSet<IVersionInfo>().VersionGuid.ToString() == dependencyVersionGuid)
                            {
                                dependencyCoreObject = parentVer.GetVisiblePartFromVersionObject();
                                break;
                            }
                        }

                        break;
                    }
                }
            }

            // The search descends only after no direct dependency matched, visiting each
            // depended-on version in order and stopping at the first non-null result.
            if (dependencyCoreObject == null)
            {
                foreach (var parent in versionObject.GetVersionsWhichThisVersionDependsOn())
                {
                    dependencyCoreObject = FindDepencencyOfVersionByNameRecursive(parent, objectName);

                    if (dependencyCoreObject != null)
                    {
                        break;
                    }
                }
            }

            return dependencyCoreObject;
        }

        /// <summary>
        /// Keeps the project-wide instances of the version whose target core object is the device
        /// itself or a direct child of it; objects nested deeper are not matched. Returns an empty
        /// list when there are no instances.
        /// </summary>
        public static IEnumerable<IInstanceObject> GetInstancesIn(this IVersionObject versionObject, IBrowsable parentDevice)
        {
            // find all instances of current lib type in the project
            var instances = versionObject.GetInstancesInProject().ToArray();
            IList<IInstanceObject> instancesInDevice = new List<IInstanceObject>();

            if (instances.Any())
            {
                // using these instances, find the ones which are in controller. We don't care if they are in faceplate or block itself, so just return immediate parent
                foreach (var instanceObject in from instanceObject 
                                               in instances
                                               let iCoreObject = instanceObject.CoreObject.GetTarget()
                                               where iCoreObject == parentDevice.GetService<ICoreObject>() || iCoreObject?.GetParent()== parentDevice.GetService<ICoreObject>()
                                               select instanceObject)
                {
                    instancesInDevice.Add(instanceObject);
                }
            }

            return instancesInDevice;
        }

        /// <summary>
        /// Treats the objects as equivalent under one of two tests. Document handles compare only
        /// their program-code-without-comments fingerprints. Other objects need equal
        /// user-library-interface fingerprints, equal structure-memory-layout fingerprints when
        /// both are valid, and equal tracking GUIDs; stored fingerprints that are not valid are
        /// recomputed first.
        /// </summary>
        public static bool CompareFingerprint(this ICoreObject currentObject, ICoreObject previousObject)
        {
            IFingerprint fingerprints = previousObject.GetService<IFingerprintContainer>().TryGetFingerprint(FingerprintId.UserLibraryInterface);
            IFingerprint fingerprint2 = currentObject.GetService<IFingerprintContainer>().TryGetFingerprint(FingerprintId.UserLibraryInterface);

            if (IsDocumentHandleData(currentObject))
            {
                return CompareFingerprintForDocumentHandleData(currentObject, previousObject);
            }
            if (!fingerprint2.IsValid)
            {
                fingerprint2 = currentObject.GetService<IFingerprintContainer>().ComputeFingerprint(FingerprintId.UserLibraryInterface);
            }
            if (!fingerprints.IsValid)
            {
                fingerprints = previousObject.GetService<IFingerprintContainer>().ComputeFingerprint(FingerprintId.UserLibraryInterface);
            }
            // Comparing the Base64 text is equivalent to comparing the raw bytes.
            if (string.Compare(Convert.ToBase64String(fingerprint2.RawData), Convert.ToBase64String(fingerprints.RawData), StringComparison.InvariantCulture) != 0)
            {
                return false;
            }

            IFingerprint fingerprint3 = previousObject.GetService<IFingerprintContainer>().TryGetFingerprint(FingerprintId.StructureMemoryLayout);
            IFingerprint fingerprint4 = currentObject.GetService<IFingerprintContainer>().TryGetFingerprint(FingerprintId.StructureMemoryLayout);

            if (!fingerprint4.IsValid)
            {
                fingerprint4 = currentObject.GetService<IFingerprintContainer>().ComputeFingerprint(FingerprintId.StructureMemoryLayout);
            }
            if (!fingerprint3.IsValid)
            {
                fingerprint3 = previousObject.GetService<IFingerprintContainer>().ComputeFingerprint(FingerprintId.StructureMemoryLayout);
            }

            bool compareFingerprint = true;
            bool compareTrackingGuid = true;

            // If a layout fingerprint is still not valid after recomputation, the layout test
            // counts as passed and the tracking GUIDs alone decide.
            if (fingerprint4.IsValid && fingerprint3.IsValid)
            {
                compareFingerprint = string.Compare(Convert.ToBase64String(fingerprint4.RawData), Convert.ToBase64String(fingerprint3.RawData), StringComparison.InvariantCulture) == 0;
            }

            // Tracking GUIDs are fetched only when the layouts match, so a layout mismatch returns
            // false without reading them.
            if (compareFingerprint)
            {
                Guid cachedTrackingGuid = previousObject.GetBlockInterfaceInternal().GetAndUpdateCurrentTrackingGuid(true);
                Guid currentTrackingGuid = currentObject.GetBlockInterfaceInternal().GetAndUpdateCurrentTrackingGuid(true);

                compareTrackingGuid = cachedTrackingGuid == currentTrackingGuid;
            }

            return compareFingerprint && compareTrackingGuid;
        }

        /// <summary>
        /// Checks whether the dependencies of a released library instance still match the interfaces of the versions its library type depends on.
        /// </summary>
        /// <param name="block">IByCopy library instance</param>
        /// <param name="isCorrectDependencyInstantiated">true if the dependency has the correct Library Type</param>
        /// <returns>True if it has update changes else false.</returns>
        public static bool CheckLibraryBlockUpdateInterface(this ICoreObject block, out bool isCorrectDependencyInstantiated)
        {
            // An object that is not a by-copy instance, or whose version is missing or in work,
            // returns true with the out flag left true.
            isCorrectDependencyInstantiated = true;
            IByCopyInstanceObject libraryInstance = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(block);
            if (libraryInstance == null)
            {
                return true;
            }

            IVersionObject libraryVersionObject;
            bool isVersionObjectPresent = libraryInstance.TryGetVersion(out libraryVersionObject);
            bool isCorrectVersion = true;

            if (isVersionObjectPresent && !libraryVersionObject.IsInWork())
            {
                // For each instance dependency that has a version, the flag starts false and
                // becomes true once the library version lists a dependency of the same type.
                // Example: the instance uses type T at version 1 and the library version depends
                // on T at version 2, so the types match, the versions differ, and fingerprints
                // decide.
                foreach (var instanceObject in libraryInstance.GetDependencies())
                {
                    IVersionObject dependentVersionObject;
                    if (instanceObject.TryGetVersion(out dependentVersionObject))
                    {
                        var instancedDepedentTypeObject = dependentVersionObject.GetTypeObject().Guid;
                        isCorrectDependencyInstantiated = false;

                        foreach (var versionObject in libraryVersionObject.GetDependencies())
                        {
                            var actualDepedentTypeObject = versionObject.GetTypeObject().Guid;
                            if (instancedDepedentTypeObject.Equals(actualDepedentTypeObject))
                            {
                                isCorrectDependencyInstantiated = true;
                                if (!instanceObject.GetVersion().Guid.Equals(versionObject.Guid))
                                {
                                    ICoreObject instance = instanceObject.CoreObject;
                                    ICoreObject libCoreObject = versionObject.CoreObject.GetMainVisiblePartOfVersionCoreObject();

                                    if (instance != null && libCoreObject != null)
                                    {
                                        if (!CompareFingerprint(instanceObject.CoreObject, libCoreObject))
                                        { 
                                            isCorrectVersion = false;
                                            // This break leaves only the inner loop; the two
                                            // checks below end the outer one.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (!isCorrectVersion) break;
                    if (!isCorrectDependencyInstantiated) break;
                }
            }

            // Only a fingerprint mismatch makes the result false; a type mismatch shows up only in
            // the out flag while the result stays true.
            return isCorrectVersion;
        }

        /// <summary>
        /// Applies the same recompute-if-invalid step as CompareFingerprint, but to code without
        /// comments and with no layout or tracking GUID test.
        /// </summary>
        private static bool CompareFingerprintForDocumentHandleData(ICoreObject currentObject, ICoreObject previousObject)
        {
            IFingerprint fingerprints = previousObject.GetService<IFingerprintContainer>().TryGetFingerprint(FingerprintId.ProgramCodeWithOutComments);
            IFingerprint fingerprint2 = currentObject.GetService<IFingerprintContainer>().TryGetFingerprint(FingerprintId.ProgramCodeWithOutComments);

            if (!fingerprint2.IsValid)
            {
                fingerprint2 = currentObject.GetService<IFingerprintContainer>().ComputeFingerprint(FingerprintId.ProgramCodeWithOutComments);
            }
            if (!fingerprints.IsValid)
            {
                fingerprints = previousObject.GetService<IFingerprintContainer>().ComputeFingerprint(FingerprintId.ProgramCodeWithOutComments);
            }

            return string.Compare(Convert.ToBase64String(fingerprint2.RawData), Convert.ToBase64String(fingerprints.RawData), StringComparison.InvariantCulture) == 0;
        }

        private static bool IsDocumentHandleData(ICoreObject currentObject)
        {
            if (currentObject == null)
            {
                // A null object is never treated as a document handle.
                return false;
            }

            return currentObject.IsTypeOf(DocumentHandleData.FullName);
        }
    }
}
