using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Automation.DomainServices.UI.CompileService;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.UserLibrary.DOL;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IMakeContext = Siemens.Welrator.Lang.Build.DOLExternal.IMakeContext;
using MakeState = Siemens.Welrator.Lang.Build.DOLExternal.MakeState;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Single access point that forwards library type requests to the static LibraryTypeHelper. One
    /// object implements all the facade interfaces, so each caller can depend on just the slice it
    /// needs while sharing the same instance.
    /// </summary>
    public sealed class LibraryTypeHelperFacade : 
        ILibraryTypeHelperFacade, 
        ILibraryTypeHelperCommonFacade, 
        ILibraryTypeHelperAdditionalObjectsFacade,
        ILibraryTypeHelperCompileFacade,
        ILibraryTypeHelperDependenciesFacade,
        ILibraryTypeHelperExpImportUpDownloadFacade,
        ILibraryTypeHelperDocumentsFacade
    {
        /// <summary>
        /// The facade passed on to every LibraryTypeHelper call that takes one. It defaults to the
        /// shared IecplUtilitiesFacade instance and can be replaced through the IecplFacade
        /// property.
        /// </summary>
        private IIecplFacade m_IecplFacade;

        // Singleton-Pattern
        private LibraryTypeHelperFacade()
        {
            // The default is set once, when the static Instance field is initialized. Any later
            // replacement through the setter affects every caller of Instance, because this is the
            // only instance.
            m_IecplFacade = Utilities.IecplUtilitiesFacade.Instance;
        }

        /// <summary>
        /// Gets the static instance of the LibraryTypeHelperFacade
        /// </summary>
        public static readonly ILibraryTypeHelperFacade Instance = new LibraryTypeHelperFacade();

        /// <summary>
        /// The setter changes the process-wide facade that every forwarding method below reads on
        /// each call. Calls already running keep whatever value they read, and later calls use the
        /// new one. No lock guards the swap, and null is not rejected. A null stored here is passed
        /// on unchanged to the helpers.
        /// </summary>
        public IIecplFacade IecplFacade
        {
            get { return m_IecplFacade; }
            set { m_IecplFacade = value; }
        }

        #region ILibraryTypeHelperCommonFacade
            
        /// <summary>
        /// Gets the instance of a versionObject on a target.
        /// </summary>
        /// <param name="versionObject">The version object.</param>
        /// <param name="controllerTargetCoreObject">The controller target core object.</param>
        /// <param name="instancesOfVersionsOnTarget">The instances of versions on target.
        /// If not null, this is just used to get the version instances out of the dictionary.</param>
        /// <returns>
        /// Returns the instance of the versionObject on controllerTargetCoreObject. May be null.
        /// </returns>
        public IInstanceObject GetInstanceOfVersionOnTarget(
            IVersionObject versionObject,
            ICoreObject controllerTargetCoreObject,
            IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget)
        {
            // When the dictionary is supplied, the lookup is answered from it rather than by
            // searching the target. Callers that resolve many versions can fill it once and reuse
            // it.
            return LibraryTypeHelper.GetInstanceOfVersionOnTarget(versionObject, controllerTargetCoreObject, instancesOfVersionsOnTarget);
        }

        /// <summary>
        /// Unlike the plain lookup above, this can create the instance on the target when none
        /// exists. For that it needs the current IecplFacade.
        /// </summary>
        public IInstanceObject GetOrCreateInstanceOfCoreObjectInLibraryOnTarget(ICoreObject coreObjectInLibrary, IBrowsable target)
        {
            return LibraryTypeHelper.GetOrCreateInstanceOfCoreObjectInLibraryOnTarget(coreObjectInLibrary, target, IecplFacade);
        }


        #region GetType/TypeChecks

        /// <summary>
        /// Returns true if coreObject is a user library type (IsUserLibraryElement).
        /// Returns false if it is not or invalid argument is passed.
        /// </summary>
        public bool IsUserLibraryType(ICoreObject coreObject)
        {
            // This gives false rather than throwing for null or invalid input, as the summary
            // says. It can be used as a guard without a null check first.
            return LibraryTypeHelper.IsUserLibraryType(coreObject);
        }

        /// <summary>
        /// Returns true if provided coreObject is a user library type in library.
        /// Returns false if the provided coreObject is null or invalid.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>If true, the provided core object is a user library type in library</returns>
        public bool IsUserLibraryTypeInLibrary(ICoreObject coreObject)
        {
            return LibraryTypeHelper.IsUserLibraryTypeInLibrary(coreObject);
        }

        /// <summary>
        /// Check if the core object is a DlM enabled object type
        /// </summary>
        public bool EnabledCoreObjectType(ICoreObject coreObject)
        {
            return LibraryTypeHelper.EnabledCoreObjectType(coreObject);
        }       
        
        /// <summary>
        /// Check if the core object is a DlM enabled object type
        /// </summary>
        public bool EnabledCoreObjectType(ICoreObject coreObject, out IObjectTypeInfo creationalObjectTypeInfo)
        {
            // This overload also returns the object type info used to create the object. Callers
            // that need that info avoid a second lookup.
            return LibraryTypeHelper.EnabledCoreObjectType(coreObject, out creationalObjectTypeInfo);
        }

        /// <summary>
        /// Check if the core object is a DlM enabled version object type
        /// </summary>
        public bool EnabledVersionCoreObjectType(ICoreObject coreObject)
        {
            return LibraryTypeHelper.EnabledVersionCoreObjectType(coreObject);
        }

        /// <summary>
        /// Check if the core object is a DlM enabled object type and that the corresponding system object exists.
        /// It has to be there if the first check was satisfied, so this method
        /// is just added for convenience.
        /// </summary>
        public bool IsDerivedFromSystem(ICoreObject coreObject)
        {
            // A true result means the system object must exist, so callers of the out overload may
            // use systemObject without testing it for null.
            return LibraryTypeHelper.IsDerivedFromSystem(coreObject);
        }

        /// <summary>
        /// Check if the core object is a DlM enabled object type and also return its corresponding system object.
        /// It has to be there if the first check was satisfied, so this method
        /// is just added for convenience.
        /// </summary>
        /// <param name="systemObject">Will be set to the systemObject.</param>
        public bool IsDerivedFromSystem(ICoreObject coreObject, out ICoreObject systemObject)
        {
            return LibraryTypeHelper.IsDerivedFromSystem(coreObject, out systemObject);
        }

        /// <summary>
        /// Returns true if the provided controllerTarget is supported for the used Library type helper feature.
        /// </summary>
        public bool IsControllerTargetSupported(ICoreObject controllerTarget)
        {
            return LibraryTypeHelper.IsControllerTargetSupported(controllerTarget);
        }
        
        /// <summary>
        /// Returns if the provided core object is a ProDiag code block.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>True, if it is a ProDiag code block, false otherwise.</returns>
        public bool IsProdiagCodeBlock(ICoreObject coreObject)
        {
            return LibraryTypeHelper.IsProdiagCodeBlock(coreObject);
        }

        /// <summary>
        /// Retrieves all versions objects from a instances library that do not have any instance on a device/station.
        /// </summary>
        /// <param name="libraryContext">The library context to retrieve the instances from.</param>
        /// <param name="controllerTarget">the controllerTarget to check for instances on.</param>
        /// <returns>A list of by copy version objects</returns>
        public IList<IByCopyVersionObject> GetVersionsWithoutInstancesFromLibrary(ICoreContext libraryContext,
                                                                                  ICoreObject controllerTarget)
        {
            // The versions are taken from libraryContext. Only versions with no instance on
            // controllerTarget are returned.
            return LibraryTypeHelper.GetVersionsWithoutInstancesFromLibrary(libraryContext, controllerTarget);
        }

        /// <summary>
        /// Tries to set the instance name to a unique name, by adding a counter as soon as unique name can not be guaranteed.
        /// </summary>
        /// <returns>could return a modified name, when it is not unique in their scope.</returns>
        public string SetInstanceUniqueName(IInstanceObject instance, string suggestedEntityName, string suggestedNamespaceName,
                                            TRefBehaviour trefBehaviour, IBatchLogger logger)
        {
            // The returned name can differ from suggestedEntityName when a counter had to be
            // appended. Callers should use the result rather than the suggestion.
            return LibraryTypeHelper.SetInstanceUniqueName(instance, suggestedEntityName, suggestedNamespaceName, trefBehaviour, logger);
        }

        /// <summary>
        /// Tries to set the instance name to a unique name, by adding a counter as soon as unique name can not be guaranteed.
        /// </summary>
        /// <returns>could return a modified name, when it is not unique in their scope.</returns>
        public string SetCoreObjectUniqueName(ICoreObject coreObject, string suggestedEntityName, string suggestedNamespaceName, bool reuseExistingValue,
                                              TRefBehaviour trefBehaviour, IBatchLogger logger)
        {
            // Like SetInstanceUniqueName, but it works on any core object. When reuseExistingValue
            // is set, the object's current value may be kept.
            return LibraryTypeHelper.SetCoreObjectUniqueName(coreObject, suggestedEntityName, suggestedNamespaceName, reuseExistingValue, trefBehaviour,
                                                             logger);
        }

        /// <summary>
        /// Sets the instance name unique as the device updater does: independent of textual references, with no logger.
        /// </summary>
        public string SetInstanceUniqueName(IInstanceObject instance, string suggestedEntityName, string suggestedNamespaceName)
        {
            return SetInstanceUniqueName(instance, suggestedEntityName, suggestedNamespaceName, TRefBehaviour.TrefIndependent, null);
        }

        /// <summary>
        /// Sets the core object's name unique as the device updater does: independent of textual references, no reuse, no logger.
        /// </summary>
        public string SetCoreObjectUniqueName(ICoreObject coreObject, string suggestedEntityName, string suggestedNamespaceName)
        {
            return SetCoreObjectUniqueName(coreObject, suggestedEntityName, suggestedNamespaceName, false, TRefBehaviour.TrefIndependent, null);
        }
        
        /// <summary>
        /// Tries to suggest a unique name for the provided core object.
        /// This method is for synchronously calling usages.
        /// Returns null if any error occured.
        /// </summary>
        /// <returns>The unique name.</returns>
        public string GetUniqueName(ICoreObject coreObject, string suggestedName, bool reuseExistingValue,
                                    TRefBehaviour trefBehaviour)
        {
            // This variant is for synchronous callers only. It returns null on any error, so
            // callers must handle null rather than expect an exception.
            return LibraryTypeHelper.GetUniqueName(coreObject, suggestedName, reuseExistingValue, trefBehaviour);
        }

        /// <summary>
        /// Returns the display version of the library type the provided coreObject is linked to.
        /// </summary>
        public string GetDisplayVersionOfLinkedLibraryType(ICoreObject coreObject)
        {
            return LibraryTypeHelper.GetDisplayVersionOfLinkedLibraryType(coreObject);
        }

        /// <summary>
        /// Returns the display version of the library type the provided coreObject is linked to.
        /// This method must only be used for Expando-Target data (e.g. prepared for releasing).
        /// </summary>
        public string GetDisplayVersionOfLinkedLibraryTypeFromExpando(ICoreObject coreObject)
        {
            // This reads from Expando target data, for example data prepared for releasing. Using
            // it on ordinary targets breaks the rule in the summary above; use
            // GetDisplayVersionOfLinkedLibraryType for those instead.
            return LibraryTypeHelper.GetDisplayVersionOfLinkedLibraryTypeFromExpando(coreObject);
        }

        /// <summary>
        /// This works on an ILogicObject instance rather than a core object. The display name is
        /// computed entirely by LibraryTypeHelper.
        /// </summary>
        public string GetDisplayNameFromInstance(ILogicObject instanceObject)
        {
            return LibraryTypeHelper.GetDisplayNameFromInstance(instanceObject);
        }

        /// <summary>
        /// Returns the state of the library type the provided coreObject is linked to.
        /// </summary>
        public CoreLibObjectState GetStateOfLinkedLibraryType(ICoreObject coreObject)
        {
            return LibraryTypeHelper.GetStateOfLinkedLibraryType(coreObject);
        }
               
        /// <summary>
        /// Returns the state of the library type the provided coreObject is linked to.
        /// This method must only be used for Expando-Target data (e.g. prepared for releasing).
        /// </summary>
        public CoreLibObjectState GetStateOfLinkedLibraryTypeFromExpando(ICoreObject coreObject)
        {
            // The same Expando-only rule applies as for
            // GetDisplayVersionOfLinkedLibraryTypeFromExpando.
            return LibraryTypeHelper.GetStateOfLinkedLibraryTypeFromExpando(coreObject);
        }

        /// <summary>
        /// Gets the CoreXmlBlob of the InfoAboutIsUserLibraryElement Expando-Attribute
        /// </summary>
        /// <param name="coreObject">The CoreObject</param>
        /// <returns>The CoreXmlBlob of the InfoAboutIsUserLibraryElement Expando-Attribute 
        /// or null, if the provided CoreObject is null or invalid or if there is no
        /// InfoAboutIsUserLibraryElement Expando-Attribute</returns>
        public CoreXmlBlob GetIsUserLibraryElementExpandoAttribute(ICoreObject coreObject)
        {
            return LibraryTypeHelper.GetIsUserLibraryElementExpandoAttribute(coreObject);
        }

        /// <summary>
        /// Sets the CoreXmlBlob of the InfoAboutIsUserLibraryElement Expando-Attribute.
        /// </summary>
        /// <param name="coreObject">The CoreObject</param>
        /// <param name="coreXmlBlob">The CoreXmlBlob</param>
        /// <returns>True, if everything was fine, false if the provided CoreObject is invalid or an exception occured</returns>
        public bool SetIsUserLibraryElementExpandoAttribute(ICoreObject coreObject, CoreXmlBlob coreXmlBlob)
        {
            return LibraryTypeHelper.SetIsUserLibraryElementExpandoAttribute(coreObject, coreXmlBlob);
        }

        /// <summary>
        /// Removes the InfoAboutIsUserLibraryElement Expando-Attribute.
        /// </summary>
        /// <param name="coreObject">The CoreObject</param>
        /// <returns>True, if everything was fine, false if the provided CoreObject is invalid or an exception occured</returns>
        /// <remarks>
        /// Common Usage: Removing the Expando after the user block was moved out of the library.
        /// </remarks>
        public bool RemoveIsUserLibraryElementExpandoAttribute(ICoreObject coreObject)
        {
            // Typically called after a user block has been moved out of the library. Otherwise the
            // object would still carry the user library element marker.
            return LibraryTypeHelper.RemoveIsUserLibraryElementExpandoAttribute(coreObject);
        }

        /// <summary>
        /// Tries to find the corresponding version on a concrete target.
        /// If there is an instance of the version, this instance is used to find it.
        /// Otherwise, the version that is used in the visible project tree (for targets) or the master copy (for libraries) is used to find it.
        /// To do that, this method searches for corresponding all the version on the target by using the source assignments of the version.
        /// If such a version doesn't exist, this method returns false.
        /// </summary>
        public bool TryGetCorrespondingVersionInTargetPersistence(IVersionObject versionObject, ICoreObject controllerTarget,
                                                                    out IVersionObject versionInTarget)
        {
            // The out value is only meaningful when the method returns true.
            return LibraryTypeHelper.TryGetCorrespondingVersionInTargetPersistence(versionObject, controllerTarget, out versionInTarget);
        }

        /// <summary>
        /// Determines whether unused type instances should be deleted or not/
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>True, if unused type instances should be deleted, false otherwise</returns>
        public bool DetermineIfUnusedTypeInstancesShouldBeDeleted(ICoreObject coreObject)
        {
            return LibraryTypeHelper.DetermineIfUnusedTypeInstancesShouldBeDeleted(coreObject);
        }

        /// <summary>
        /// Gets the value of the setting that disables the deletion of unused type instances.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The value of the setting.</returns>
        public bool GetDisableDeletionOfUnusedTypeInstancesSettingValue(ICoreObject coreObject)
        {
            return LibraryTypeHelper.GetDisableDeletionOfUnusedTypeInstancesSettingValue(coreObject);
        }
        #endregion
        
        #region BlockLogic
        /// <summary>
        /// Collects all dependencies related to a bycopy versionObject.
        /// </summary>
        public IDictionary<string, IDependencyInformationContainer> CollectDependencyInformationOnVersionObject(
            ICoreObject controllerTarget,
            IByCopyVersionObject versionObject
            )
        {
            // The result is keyed by string and covers only by-copy version objects, as the
            // parameter type requires.
            return LibraryTypeHelper.CollectDependencyInformationOnVersionObject(controllerTarget, versionObject);
        }

        /// <summary>
        /// Retrieves dependency information from version.
        /// </summary>
        public IDictionary<string, IDependencyInformationContainer> RetrieveDependencyInformationFromVersion(ILogicObject versionObject)
        {
            return LibraryTypeHelper.RetrieveDependencyInformationFromVersion(versionObject);
        }

        /// <summary>
        /// Fills the dependency information dictionary from xml reader.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="dependencyInformation">The dependency information.</param>
        public void FillDependencyInformationDictionaryFromXmlReader(XmlReader xmlReader, IDictionary<string, 
                                                                        IDependencyInformationContainer> dependencyInformation)
        {
            // Entries are added into the dictionary the caller supplies. The caller creates it and
            // decides whether it starts empty.
            LibraryTypeHelper.FillDependencyInformationDictionaryFromXmlReader(xmlReader, dependencyInformation);
        }

        /// <summary>
        /// Stores the dependency information on version object.
        /// </summary>
        /// <param name="dependencyInformation">The dependency information.</param>
        /// <param name="versionObject">The version object.</param>
        public void StoreDependencyInformationOnVersionObject(IDictionary<string, IDependencyInformationContainer> dependencyInformation, 
                                                                    ILogicObject versionObject)
        {
            LibraryTypeHelper.StoreDependencyInformationOnVersionObject(dependencyInformation, versionObject);
        }

        /// <summary>
        /// This turns the same dictionary shape used by the store and fill methods into a
        /// CoreXmlBlob.
        /// </summary>
        public CoreXmlBlob CreateCoreXmlBlobFromDependencyInformation(IDictionary<string,
                                                                            IDependencyInformationContainer> dependencyInformation)
        {
            return LibraryTypeHelper.CreateCoreXmlBlobFromDependencyInformation(dependencyInformation);
        }

        /// <summary>
        /// Triggers all properties that are going to be retrieved for version object during build on visible part.
        /// </summary>
        /// <param name="versionObject">the version object.</param>
        public void TriggerLoadRelevantTimeStampOnVisiblePartOfVersion(ILogicObject versionObject)
        {
            // Preloads the timestamp-related properties that the build will later read. The
            // IecplFacade is passed so the helper can resolve them.
            LibraryTypeHelper.TriggerLoadRelevantTimeStampOnVisiblePartOfVersion(versionObject, IecplFacade);
        }

        /// <summary>
        /// Triggers all properties that are going to be retrieved for version object during build on visible part.
        /// </summary>
        /// <param name="versionObject">the version object.</param>
        public void TriggerLoadRelevantTimeStampOnInstancesOfVersionInProject(IVersionObject versionObject)
        {
            LibraryTypeHelper.TriggerLoadRelevantTimeStampOnInstancesOfVersionInProject(versionObject, IecplFacade);
        }

        /// <summary>
        /// Triggers all properties that are going to be retrieved for version object during build on visible part.
        /// </summary>
        /// <param name="coreObject">the core object.</param>
        public void TriggerLoadRelevantTimeStampOnCoreObject(ICoreObject coreObject)
        {
            LibraryTypeHelper.TriggerLoadRelevantTimeStampOnCoreObject(coreObject, IecplFacade);
        }

        /// <summary>
        /// Triggers all properties that are going to be retrieved for version object during build on visible part.
        /// </summary>
        /// <param name="iecplObject">the iecpl object.</param>
        public void TriggerLoadRelevantTimeStampOnCoreObject(IIECPLObject iecplObject)
        {
            // This overload takes an IIECPLObject directly, so no IecplFacade is passed on.
            LibraryTypeHelper.TriggerLoadRelevantTimeStampOnCoreObject(iecplObject);
        }

        /// <summary>
        /// Finds the outost appropriate root folder.
        /// </summary>
        /// <param name="scopeObject">The scope object.</param>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The determined root folder if found; otherwise, null.</returns>
        public IBrowsable FindAppropriateRootFolder(ICoreObject scopeObject, ICoreObject coreObject)
        {
            return LibraryTypeHelper.FindAppropriateRootFolder(scopeObject, coreObject);
        }

        /// <summary>
        /// Gets the library type system folder from a library core object.
        /// </summary>
        /// <param name="libraryCoreObject">The library core object.</param>
        /// <returns>
        /// The library type system folder core object.
        /// </returns>
        public ICoreObject GetLibraryTypeSystemFolderFromLibrary(ICoreObject libraryCoreObject)
        {
            return LibraryTypeHelper.GetLibraryTypeSystemFolderFromLibrary(libraryCoreObject);
        }

        /// <summary>
        /// Gets the master copy system folder from library.
        /// </summary>
        /// <param name="libraryCoreObject">The library core object.</param>
        /// <returns>The folder containing the master copies or null, if an error occured.</returns>
        public ICoreObject GetMasterCopySystemFolderFromLibrary(ICoreObject libraryCoreObject)
        {
            // Returns null on error instead of throwing.
            return LibraryTypeHelper.GetMasterCopySystemFolderFromLibrary(libraryCoreObject);
        }

        /// <summary>
        /// Obtains the required library type helper folder from controller target.
        /// </summary>
        public ICoreObject GetFolderFromControllerTarget(ICoreObject controllerTarget, string folderName)
        {
            return LibraryTypeHelper.GetFolderFromControllerTarget(controllerTarget, folderName);
        }

        /// <summary>
        /// Create a commandObject to create an instance from a library versionObject.
        /// </summary>
        public ICommand CreateLibraryInstantiateCommand(ICommandProcessor commandProcessor, IBrowsable targetFolder,
                                                              IBrowsable sourceObject)
        {
            return LibraryTypeHelper.CreateLibraryInstantiateCommand(commandProcessor, targetFolder, sourceObject);
        }

        /// <summary>
        /// Gets the controller target from project device.
        /// </summary>
        /// <param name="projectDevice">The CoreObject of a project device.</param>
        /// <returns>The CoreObject of the controller target or null, if it could not be found</returns>
        public ICoreObject GetControllerTargetFromProjectDevice(ICoreObject projectDevice)
        {
            // Returns null when no controller target is found for the device.
            return LibraryTypeHelper.GetControllerTargetFromProjectDevice(projectDevice);
        }

        /// <summary>
        /// Gets all iecpl package containers from target.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns>A list with all contained package containers, null if the controller target is not valid.</returns>
        public IList<IPackageContainer> GetIecplPackageContainersFromTarget(ICoreObject controllerTarget)
        {
            // Returns null, not an empty list, when the controller target is invalid. Callers must
            // check for null before iterating.
            return LibraryTypeHelper.GetIecplPackageContainersFromTarget(controllerTarget);
        }

        /// <summary>
        /// Changes the S7 controller target to unspecific.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        public void ChangeS7ControllerTargetToUnspecific(ICoreObject controllerTarget)
        {
            LibraryTypeHelper.ChangeS7ControllerTargetToUnspecific(controllerTarget);
        }

        /// <summary>
        /// Gets the master copy of visible part.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>returns the master copy or null, if coreObject is not a masterCopy or not valid.</returns>
        public ICoreObject GetMasterCopyOfVisiblePart(ICoreObject coreObject)
        {
            return LibraryTypeHelper.GetMasterCopyOfVisiblePart(coreObject);
        }
        
     

        /// <summary>
        /// Recreates the dependencies for library type instances.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="makeContext">The make context.</param>
        public MakeState RecreateDependenciesForLibraryTypeInstances(ICoreObject block, IMakeContext makeContext)
        {
            // Runs as part of a make pass. The returned MakeState reports the outcome to the make
            // context's caller.
            return LibraryTypeHelper.RecreateDependenciesForLibraryTypeInstances(block, makeContext, IecplFacade);
        }

        /// <summary>
        /// Checks if for the provided core object any user block call check is needed and then does that cd if needed.
        /// </summary>
        public bool CheckForUserBlockCalls(ICoreObject coreObject, IMakeContext makeContext)
        {
            // This overload runs the check only when it is needed for this object, and reports
            // through the make context. The overload below returns a DependencyCheckResult
            // instead.
            return LibraryTypeHelper.CheckForUserBlockCalls(coreObject, makeContext);
        }

        /// <summary>
        /// Checks if the provided coreObject contains usages of user types.
        /// </summary>
        public DependencyCheckResult CheckForUserBlockCalls(ICoreObject coreObject)
        {
            return LibraryTypeHelper.CheckForUserBlockCalls(coreObject);
        }

        /// <summary>
        /// These are the client handlers that add dependencies. They are the input expected by the
        /// retrieval methods that follow.
        /// </summary>
        public IList<IHandleClientSpecificObjects> RetrieveClientDlcsAddingDependencies(ICoreObject coreObject)
        {
            return LibraryTypeHelper.RetrieveClientDlcsAddingDependencies(coreObject);
        }

        /// <summary>
        /// Collects the additional objects from every given client, keyed by Guid. The retrieval
        /// mode is forwarded unchanged.
        /// </summary>
        public IDictionary<Guid, ICoreObject> RetrieveAdditionalObjectsWithGuidFromClients(
            IList<IHandleClientSpecificObjects> clientDlcsAddingDependencies,
            ICoreObject coreObject,
            AdditionalObjectsRetrivalMode additionalObjectsRetrivalMode)
        {
            return LibraryTypeHelper.RetrieveAdditionalObjectsWithGuidFromClients(clientDlcsAddingDependencies, coreObject,
                                                                                  additionalObjectsRetrivalMode);
        }

        /// <summary>
        /// Single-client, single-object form of the retrieval above.
        /// </summary>
        public ICoreObject RetrieveAdditionalObjectFromClient(IHandleClientSpecificObjectsBase clientDlcAddingDependencies,
                                                              ICoreObject coreObject,
                                                              AdditionalObjectsRetrivalMode additionalObjectsRetrivalMode)
        {
            return LibraryTypeHelper.RetrieveAdditionalObjectFromClient(clientDlcAddingDependencies, coreObject, additionalObjectsRetrivalMode);
        }

        /// <summary>
        /// Single-client form that returns every additional object rather than one.
        /// </summary>
        public IList<ICoreObject> RetrieveAllAdditionalObjectsFromClient(IHandleClientSpecificObjectsBase clientDlcAddingDependencies,
                                                                         ICoreObject coreObject,
                                                                         AdditionalObjectsRetrivalMode additionalObjectsRetrivalMode)
        {
            return LibraryTypeHelper.RetrieveAllAdditionalObjectsFromClient(clientDlcAddingDependencies, coreObject, additionalObjectsRetrivalMode);
        }

        /// <summary>
        /// Obtains the block core object from the specified ident. If such a CoreObject exists or throws otherwise.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">The ident is null.</exception>
        public ICoreObject GetBlock(TypeLibElementDependency ident)
        {
            // Checked here so a null ident raises ArgumentNullException naming "ident" instead of
            // a NullReferenceException in GetBlock.
            if (ReferenceEquals(ident, null))
            {
                throw new ArgumentNullException("ident");
            }

            // Per the summary, this throws when no such block exists rather than returning null.
            return ident.GetBlock();
        }

        /// <summary>
        /// Compiles the elements with the provided core objects.
        /// </summary>
        public bool Compile(
            List<ICoreObject> coreObjects,
            ICommandProcessor commandProcessor,
            ICompileViewLogic compileViewLogic,
            IFeedbackContext compileOutputViewFeedbackContext,
            out IList<string> namesOfNotCompileCleanObjects)
        {
            // The names of objects that did not compile clean come back through the out list,
            // alongside the overall result.
            return LibraryTypeHelper.Compile(coreObjects, commandProcessor, compileViewLogic,
                compileOutputViewFeedbackContext, out namesOfNotCompileCleanObjects);
        }

        /// <summary>
        /// Gets the instance object for the provided ident if the ident is relevant for library types.
        /// </summary>
        public IInstanceObject GetInstanceObjectForIdentIfRelevantForLibraryTypes(ICoreObject coreObject, TypeLibElementDependency ident)
        {
            return LibraryTypeHelper.GetInstanceObjectForIdentIfRelevantForLibraryTypes(coreObject, ident);
        }

        /// <summary>
        /// Gets the FB, FC, MMB identifiers inside the provided core object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The requested Ident list.</returns>
        public IList<TypeLibElementDependency> GetFbFcMfbIdents(ICoreObject coreObject)
        {
            // The returned list covers FB, FC and MFB idents, despite the "MMB" in the summary.
            return LibraryTypeHelper.GetFbFcMfbIdents(coreObject);
        }

        /// <summary>
        /// Gets all intercace identifiers inside the provided core object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The requested Ident list.</returns>
        public IEnumerable<TypeLibElementDependency> GetInterfaceIdents(ICoreObject coreObject)
        {
            return LibraryTypeHelper.GetInterfaceIdents(coreObject);
        }

        /// <summary>
        /// Gets the identifiers used for calls in the provided core object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>The requested Ident list.</returns>
        public IEnumerable<TypeLibElementDependency> GetCallIdents(ICoreObject coreObject)
        {
            return LibraryTypeHelper.GetCallIdents(coreObject);
        }

        /// <summary>
        /// Tries the get block usages of the provided interface identifier.
        /// </summary>
        /// <param name="coreObject">Core object,for which the usages needs to be found.</param>
        /// <returns>
        /// The block usages or null if interface identifier cannot be resolved.
        /// </returns>
        public IEnumerable<ICoreObject> GetUsagesInInterfaceOfCallers(ICoreObject coreObject)
        {
            // Returns null, not an empty sequence, when the interface identifier cannot be
            // resolved.
            return LibraryTypeHelper.GetUsagesInInterfaceOfCallers(coreObject);
        }

        /// <summary>
        /// Gets the identifiers of the specified type for the given identifier manager.
        /// </summary>
        /// <param name="identManager">The identifier manager.</param>
        /// <param name="identType">Type of the identifier.</param>
        /// <returns>All identifiers of the specified type.</returns>
        public IEnumerable<IIdent> GetIdentsOfType(IIdentManager identManager, Type identType)
        {
            // identType is used as a runtime Type filter over the idents held by identManager.
            return LibraryTypeHelper.GetIdentsOfType(identManager, identType);
        }

        /// <summary>
        /// Tries the get block usages of the provided call identifier.
        ///  </summary>
        /// <param name="coreObject">Core object,for which the usages needs to be found.</param>
        /// <returns>The block usages or null if call identifier cannot be resolved.</returns>
        public IEnumerable<ICoreObject> GetUsagesInBodyOfCallers(ICoreObject coreObject)
        {
            // Returns null when the call identifier cannot be resolved.
            return LibraryTypeHelper.GetUsagesInBodyOfCallers(coreObject);
        }

        /// <summary>
        /// Gets instance data block linked to the block.
        /// </summary>
        /// <param name="sourceCoreObject">The source core object.</param>
        /// <returns>The requested data blocks or null if they cannot be resolved.</returns>
        public ICoreObjectCollection GetRelatedDBs(ICoreObject sourceCoreObject)
        {
            // Returns null when the data blocks cannot be resolved.
            return LibraryTypeHelper.GetRelatedDBs(sourceCoreObject);
        }

        /// <summary>
        /// Gets instance tag tables linked to the block.
        /// </summary>
        /// <param name="sourceCoreObject">The source core object.</param>
        /// <returns>The requested tag tables or null if they cannot be resolved.</returns>
        public ICoreObjectCollection GetRelatedTags(ICoreObject sourceCoreObject)
        {
            return LibraryTypeHelper.GetRelatedTags(sourceCoreObject);
        }       

        /// <summary>
        /// Determines whether the provided CoreObject is linked to a target core object, with relation of
        /// idents that are relevant for library types (e.g type operands, FB-References etc.) handling
        /// </summary>
        public bool IsSourceLinkedToTargetWithIdentsRelevantForLibraryTypeHandling(ICoreObject sourceCoreObject, ICoreObject targetCoreObject)
        {
            return LibraryTypeHelper.IsSourceLinkedToTargetWithIdentsRelevantForLibraryTypeHandling(sourceCoreObject, targetCoreObject);
        }

        /// <summary>
        /// Gets all Type-operand idents in a source core object that are linked to a certain specific object
        /// </summary>
        /// <returns>returns a list of Type-operand idents in the specific source core object, whose link-object are equals to the linkTarget</returns>
        public IEnumerable<IIdent> GetTypeOperandIdentsLinkedToSpecificObject(IIdentManager identManager, ICoreObject linkTarget)
        {
            return LibraryTypeHelper.GetTypeOperandIdentsLinkedToSpecificObject(identManager, linkTarget);
        }

        /// <summary>
        /// Checks if the provided ident is relevant for library types.
        /// </summary>
        public bool IsIdentRelevantForLibraryTypes(IIdent ident)
        {
            return LibraryTypeHelper.IsIdentRelevantForLibraryTypes(ident);
        }

        /// <summary>
        /// Checks if the provided ident is relevant for library types.
        /// </summary>
        public bool IsIdentRelevantForLibraryTypes(TypeLibElementDependency ident)
        {
            return LibraryTypeHelper.IsIdentRelevantForLibraryTypes(ident);
        }

        /// <summary>
        /// Relinks the idents which are relevant for library types from one object to another.
        /// </summary>
        public void RelinkTypeOperandsFromSourceToTarget(ICoreObject sourceCoreObject, ICoreObject targetCoreObject, bool insideCopy = false)
        {
            // insideCopy defaults to false. Pass true when the relink happens within a copy
            // operation.
            LibraryTypeHelper.RelinkTypeOperandsFromSourceToTarget(sourceCoreObject, targetCoreObject, insideCopy);
        }

        /// <summary>
        ///  Relink the link from the Data blocks linked to the sourceCoreObject to targetCoreObject, if the 
        ///  datablock is not linked to a library object. Relink of those core objects are handled in the InstanceDataClient.
        /// </summary>
        public void RelinkDataBlocksFromSourceToTarget(ICoreObjectCollection dataBlockCoreObjects, ICoreObject sourceCoreObject, ICoreObject targetCoreObject)
        {
            // Data blocks linked to a library object are left out here. Per the summary, those are
            // relinked by the InstanceDataClient.
            LibraryTypeHelper.RelinkDataBlocksFromSourceToTarget(dataBlockCoreObjects, sourceCoreObject, targetCoreObject);
        }

        /// <summary>
        /// Relink the link from the Symbol tables linked to the sourceCoreObject to targetCoreObject, if the 
        /// symboltable is not linked to a library object. Relink of those core objects are handled in the TagTableClient.
        /// </summary>
        public void RelinkTagsFromSourceToTarget(ICoreObjectCollection tagCoreObjects, ICoreObject sourceCoreObject, ICoreObject targetCoreObject)
        {
            // Tag tables linked to a library object are left out here. Per the summary, those are
            // relinked by the TagTableClient.
            LibraryTypeHelper.RelinkTagsFromSourceToTarget(tagCoreObjects, sourceCoreObject, targetCoreObject);
        }
        
        /// <summary>
        /// Try to relink from the given sourceCoreObject to targetCoreObject relationsName to the coreObject.
        /// </summary>
        public bool TryRelinkCoreObjectFromSourceToTarget(
            ICoreObject coreObject, ICoreObject sourceCoreObject, ICoreObject targetCoreObject, 
            string relationName)
        {
            // The relation to move is chosen by relationName. Returns false when the relink cannot
            // be done.
            return LibraryTypeHelper.TryRelinkCoreObjectFromSourceToTarget(coreObject, sourceCoreObject, targetCoreObject, relationName);
        }

        /// <summary>
        /// Exports library type information for the provided coreobject.
        /// </summary>
        public void ExportLibraryTypeInformation(ExportMode exportMode, ICoreObject instanceCoreObject, XmlWriter xmlWriter)
        {
            LibraryTypeHelper.ExportLibraryTypeInformation(exportMode, instanceCoreObject, xmlWriter, IecplFacade);
        }

        /// <summary>
        /// Exports library information with a node name 'InstanceOfLibraryType' to a xml writer. The node contains
        /// the name and version of the visible version object for the given instance coreobject.
        /// </summary>
        /// <param name="visiblePartCoreObject">The core object with the visible version object.</param>
        /// <param name="xmlWriter">The XML writer.</param>
        public void ExportLibraryTypeInformationInLibrary(ICoreObject visiblePartCoreObject, XmlWriter xmlWriter)
        {
            // Writes an 'InstanceOfLibraryType' node holding the name and version of the visible
            // version object.
            LibraryTypeHelper.ExportLibraryTypeInformationInLibrary(visiblePartCoreObject, xmlWriter, IecplFacade);
        }

        /// <summary>
        /// Imports library type information from the xml reader into the provided core object.
        /// </summary>
        public void ImportLibraryTypeInformation(XmlReader xmlReader, ICoreObject coreObject)
        {
            LibraryTypeHelper.ImportLibraryTypeInformation(xmlReader, coreObject);
        }

        /// <summary>
        /// Imports library type information from the node 'InstanceOfLibraryType' in provided Xml reader.
        /// </summary>
        /// <param name="instanceCoreObject">The instance core object.</param>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="dependencyInstantiationMode">The dependency instantiation mode.</param>
        /// <param name="feedbackContext">The feedback context of compile output window.</param>
        /// <param name="parentMessageCell">The parent message cell.</param>
        /// <returns>true if the operation was successful, false otherwise or on error.</returns>
        public bool ImportLibraryTypeInformationForOpenness(ICoreObject instanceCoreObject, XmlReader xmlReader,
            DependencyInstantiationMode dependencyInstantiationMode, IFeedbackContext feedbackContext, IMessageCell parentMessageCell)
        {
            // Returns false on failure as well as on error. Feedback goes to the given compile
            // output context under parentMessageCell.
            return LibraryTypeHelper.ImportLibraryTypeInformationForOpenness(instanceCoreObject, xmlReader, dependencyInstantiationMode,
                feedbackContext, parentMessageCell, IecplFacade);
        }

        /// <summary>
        /// Trys to link uploaded block to user library element.
        /// </summary>
        /// <param name="uploadedObjects">The uploaded objects.</param>
        /// <param name="workingContext">The working context.</param>
        /// <param name="feedbackContext">The feedback context feedback messages are added to.</param>
        /// <param name="parentMessageCell">The parent message cell feedback messages are added to.</param>
        /// <returns>The linking or error message result.</returns>
        public ILinkLibraryTypeToUploadedBlocksResult TryLinkUploadedObjectsToLibraryUserElement(
            IList<ICoreObject> uploadedObjects, IWorkingContext workingContext, IFeedbackContext feedbackContext, IMessageCell parentMessageCell)
        {
            // Messages are reported through the given feedback context and message cell, as well
            // as in the returned result.
            return LibraryTypeHelper.TryLinkUploadedObjectsToLibraryUserElement(uploadedObjects, workingContext, feedbackContext, parentMessageCell, IecplFacade);
        }

        /// <summary>
        /// Checks, if the relink operation can be done on the provided instance core object.
        /// </summary>
        /// <returns>true, if the relinkWithLibraryTypeVersion can be called on the instance core object, false otherwise</returns>
        public bool CheckRelinkWithLibraryTypeVersion(ICoreObject instanceCoreObject, IFeedbackContext feedbackContext, IMessageCell parentMessageCell)
        {
            // Run this before RelinkInstanceWithLibraryTypeVersion. It reports whether the relink
            // may be called on this instance.
            return LibraryTypeHelper.CheckRelinkWithLibraryTypeVersion(instanceCoreObject, feedbackContext, parentMessageCell, IecplFacade);
        }

        /// <summary>
        /// Performs the same check from a CoreXmlBlob, a controller target and an instance name,
        /// for cases without an instance core object.
        /// </summary>
        public bool CheckRelinkWithLibraryTypeVersion(CoreXmlBlob coreXmlBlob, ICoreObject controllerTarget, string instanceName, 
            IFeedbackContext feedbackContext, IMessageCell parentMessageCell)
        {
            return LibraryTypeHelper.CheckRelinkWithLibraryTypeVersion(coreXmlBlob, controllerTarget, instanceName,
                feedbackContext, parentMessageCell, IecplFacade);
        }

        /// <summary>
        /// Relinks the provided instance core object with it's library type version core object.
        /// </summary>
        /// <param name="instanceCoreObject">Instance core object, which will be re-linked.</param>
        /// <param name="dependencyInstantiationMode">Dependency instantiation mode.</param>
        /// <param name="feedbackContext">The feedback context, used to present feedback during the relink operation (e.g. print in compile output window).</param>
        /// <param name="parentMessageCell">The parent message cell, used to present feedback during the relink operation (e.g. print in compile output window).</param>
        /// <returns>True, if the relink operation was successful, false otherwise.</returns>
        public bool RelinkInstanceWithLibraryTypeVersion(ICoreObject instanceCoreObject, DependencyInstantiationMode dependencyInstantiationMode,
                                                    IFeedbackContext feedbackContext, IMessageCell parentMessageCell)
        {
            // Per DiscardLibraryTypeVersionBeforeRelinkInstance, the version may first need to be
            // discarded and the mode changed to InstantiateOrCopy.
            return LibraryTypeHelper.RelinkInstanceWithLibraryTypeVersion(instanceCoreObject, dependencyInstantiationMode, feedbackContext, parentMessageCell, IecplFacade);
        }

        /// <summary>
        /// Discard the given version object explicitly if it is imported from the library and change the dependencyInstantiationMode to InstantiateOrCopy.
        /// This method is to be called before relinking an instance core object with a version core object.
        /// </summary>
        public void DiscardLibraryTypeVersionBeforeRelinkInstance(IVersionObject versionObject, DependencyInstantiationMode dependencyInstantiationMode)
        {
           // Must be called before relinking. The mode argument is taken by value, so any change
           // the helper makes to it is not seen by the caller.
           LibraryTypeHelper.DiscardLibraryTypeVersionBeforeRelinkInstance(versionObject, dependencyInstantiationMode);
        }

        /// <summary>
        /// Collects dependents recursively, leaving out the immediate dependents of
        /// blockCoreObject.
        /// </summary>
        public List<IVersionObject> TryGetStructuralChangeRelevantDependentsExceptImmediateDependentsRecursive(ICoreObject blockCoreObject)
        {
            return LibraryTypeHelper.TryGetStructuralChangeRelevantDependentsExceptImmediateDependentsRecursive(blockCoreObject);
        }
        #endregion

        #endregion

        #region ILibraryTypeHelperDocumentsFacade

        /// <summary>
        /// Searches every document in the global document service for one whose name and path match
        /// the instance's document data. Name and path are compared case-insensitively.
        /// </summary>
        public bool TryFindDocument(
            IWorkingContext workingContext,
            ICoreObject documentInstanceCoreobject,
            out SplDocument document)
        {
            // document is assigned first so the out parameter is always set, even on the early
            // return.
            document = null;
            // Only workingContext is null-checked. A null documentInstanceCoreobject, or a missing
            // factory or document data, fails further down with an exception instead of a false
            // result.
            if (ReferenceEquals(workingContext, null))
            {
                return false;
            }

            var splDocumentServiceTiaFactory = workingContext.DlcResolver.Get<ISplDocumentServiceTiaFactory>();
            var splDocumentService = splDocumentServiceTiaFactory.CreateGlobalService(DocumentServiceFeatures.None);
            var tiaDocumentData = documentInstanceCoreobject.GetService<ITiaDocumentData>();
            // FirstOrDefault gives null when nothing matches, and the return below turns that into
            // false. When several documents match, the first in enumeration order wins.
            document =
                splDocumentService.GetDocuments().FirstOrDefault(d =>
                    d.HasNameAndPath(tiaDocumentData.Name, tiaDocumentData.Path, StringComparison.OrdinalIgnoreCase));
            return !ReferenceEquals(document, null);
        }

        /// <summary>
        /// Unlike TryFindDocument, this compares names case-sensitively with
        /// StringComparison.Ordinal. It only searches inline documents of all units in the
        /// instance's controller target.
        /// </summary>
        public bool DoesDocumentWithProvidedNameExists(ICoreObject instanceCoreObject, string providedDocumentName)
        {
            // A null instance counts as "no such document" rather than an error.
            if (ReferenceEquals(instanceCoreObject, null))
            {
                return false;
            }

            var splDocumentServiceTiaFactory = instanceCoreObject.GetWorkingContext().DlcResolver.Get<ISplDocumentServiceTiaFactory>();
            // The scope comes from m_IecplFacade, so a facade replaced through the setter changes
            // which target is searched.
            var splDocumentService = splDocumentServiceTiaFactory.Create(SplDocumentScope.AllUnitsInTarget(m_IecplFacade.GetControllerTarget(instanceCoreObject),
                SplDocumentType.Inline));
            return splDocumentService.GetDocuments()
                .Any(a =>
                    a.HasName(providedDocumentName, StringComparison.Ordinal));
        }

        /// <summary>
        /// Selects document instances whose version state is Committed, which counts as released
        /// here.
        /// </summary>
        public ICoreObjectCollection GetAllReleasedDocumentInstanceCoreObjectsInsideContext(ICoreObject controllerTarget)
        {
            // The state is passed as the text "CoreLibObjectState.Committed" and spliced into the
            // query inside Enum(...), so it must match the enum member name exactly.
            return GetAllDocumentInstanceObjectsInsideSpecificContextAndState(controllerTarget, "CoreLibObjectState.Committed");
        }

        public ICoreObjectCollection GetAllInWorkDocumentInstanceCoreObjectsInsideSpecificContext(ICoreObject controllerTarget)
        {
            return GetAllDocumentInstanceObjectsInsideSpecificContextAndState(controllerTarget, "CoreLibObjectState.InWork");
        }

        /// <summary>
        /// Throws for a null target rather than returning an empty collection, unlike the document
        /// lookups above.
        /// </summary>
        private static ICoreObjectCollection GetAllDocumentInstanceObjectsInsideSpecificContextAndState(ICoreObject controllerTarget, string coreLibObjectState)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // The query runs in the target's own context, so only objects in that context are
            // returned.
            var query = GetQuery(coreLibObjectState);
            var context = controllerTarget.Context;
            var queryExpression = context.CreateQuery(query);
            // CollectionFlag.None and the true flag are passed straight to the object framework's
            // collection call.
            var coreObjectCollection = context.GetCoreObjectCollection(queryExpression, CollectionFlag.None, true);
            return coreObjectCollection;
        }

        /// <summary>
        /// Builds the object-frame query text. state is inserted unescaped, so only the fixed
        /// literals used by the two callers should be passed here.
        /// </summary>
        private static string GetQuery(string state)
        {
            // Goes from by-copy type objects to their document-data version objects, then to the
            // document handle items. Versions are filtered by library state.
            return "USING Siemens.Automation.DomainModel "
                   + "USING Siemens.Automation.ObjectFrame "
                   + "USING Siemens.Automation.ObjectFrame.Core "
                   + "USING Siemens.Automation.DomainServices.CommonTypeSystem "
                   + "USING Siemens.Automation.CommonServices.Library.Model "
                   + "USING Siemens.Simatic.Lang.Model.Documents "
                   + "USING Siemens.Simatic.Lang.Model.Libraries "
                    + "SELECT item.OBJECTS FROM DERIVED(IECPLByCopyTypeObject) t, t->TypeObjectToVersionObject<DocumentDataByCopyVersionObject> o, o->IsTypeOf<DocumentHandleData> item "
                    + "WHERE o.ICoreLibObjectAttributes.State = Enum(" + state + ")";
        }

        #endregion ILibraryTypeHelperDocumentsFacade
    }
}
