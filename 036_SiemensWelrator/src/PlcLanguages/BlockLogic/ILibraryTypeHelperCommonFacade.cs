using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.PLInternal;
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ExternalCompiler.DOL;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.LibraryConformance;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Make;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    #region ILibraryTypeHelperCommonFacade
    public interface ILibraryTypeHelperCommonFacade
    {
        /// <summary>
        /// Gets the instance of version on target.
        /// </summary>
        /// <param name="versionObject">The version object.</param>
        /// <param name="controllerTargetCoreObject">The controller target core object.</param>
        /// <param name="instancesOfVersionsOnTarget">The instances of versions on target.</param>
        /// <returns>The corresponding instance to the given version, if no such instances exits null will be returned.</returns>
        IInstanceObject GetInstanceOfVersionOnTarget(IVersionObject versionObject, ICoreObject controllerTargetCoreObject, IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget);


        /// <summary>
        /// Gets the or create instance of core object in library on target.
        /// </summary>
        /// <param name="coreObjectInLibrary">The core object in library.</param>
        /// <param name="target">The target.</param>
        /// <returns>null if the corresponding version could not be found in project.
        /// Otherwise returns the instance of the version - which is in the library but linked from the instance in the project.
        /// </returns>
        IInstanceObject GetOrCreateInstanceOfCoreObjectInLibraryOnTarget(ICoreObject coreObjectInLibrary, IBrowsable target);

        /// <summary>
        /// Determines whether [is user library type] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns><c>true</c> if [is user library type] [the specified core object]; otherwise, <c>false</c>.</returns>
        bool IsUserLibraryType(ICoreObject coreObject);


        /// <summary>
        /// Determines whether [is user library type in library] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns><c>true</c> if [is user library type in library] [the specified core object]; otherwise, <c>false</c>.</returns>
        bool IsUserLibraryTypeInLibrary(ICoreObject coreObject);


        /// <summary>
        /// Determines whether [is enabled core object type] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns><c>true</c> if [is enabled core object type] [the specified core object]; otherwise, <c>false</c>.</returns>
        bool EnabledCoreObjectType(ICoreObject coreObject);


        /// <summary>
        /// Determines whether [is enabled core object type] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="creationalObjectTypeInfo">The creational object type information.</param>
        /// <returns><c>true</c> if [is enabled core object type] [the specified core object]; otherwise, <c>false</c>.</returns>
        bool EnabledCoreObjectType(ICoreObject coreObject,
                                                      out IObjectTypeInfo creationalObjectTypeInfo);

        /// <summary>
        /// Determines whether [is enabled version core object type] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns><c>true</c> if [is enabled version core object type] [the specified core object]; otherwise, <c>false</c>.</returns>
        bool EnabledVersionCoreObjectType(ICoreObject coreObject);


        /// <summary>
        /// Determines whether [is derived from system] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns><c>true</c> if [is derived from system] [the specified core object]; otherwise, <c>false</c>.</returns>
        bool IsDerivedFromSystem(ICoreObject coreObject);


        /// <summary>
        /// Determines whether [is derived from system] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="systemObject">The system object.</param>
        /// <returns><c>true</c> if [is derived from system] [the specified core object]; otherwise, <c>false</c>.</returns>
        bool IsDerivedFromSystem(ICoreObject coreObject, out ICoreObject systemObject);


        /// <summary>
        /// Determines whether [is controller target supported] [the specified controller target].
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns><c>true</c> if [is controller target supported] [the specified controller target]; otherwise, <c>false</c>.</returns>
        bool IsControllerTargetSupported(ICoreObject controllerTarget);


        /// <summary>
        /// Determines whether [is prodiag code block] [the specified core object].
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        bool IsProdiagCodeBlock(ICoreObject coreObject);

        /// <summary>
        /// Gets the versions without instances from library.
        /// </summary>
        /// <returns>The versions of user library types which do not already have instances in the project.</returns>
        IList<IByCopyVersionObject> GetVersionsWithoutInstancesFromLibrary(ICoreContext libraryContext, ICoreObject controllerTarget);


        /// <summary>
        /// Sets the name of the instance unique.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="suggestedEntityName">Name of the suggested entity.</param>
        /// <param name="suggestedNamespaceName">Name of the suggested namespace.</param>
        /// <param name="trefBehaviour">The tref behaviour.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>System.String.</returns>
        string SetInstanceUniqueName(IInstanceObject instance,
                                                        string suggestedEntityName, string suggestedNamespaceName, Siemens.Automation.ObjectFrame.NameService.TRefBehaviour trefBehaviour, IBatchLogger logger);



        /// <summary>
        /// Sets the name of the core object unique.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="suggestedEntityName">Name of the suggested entity.</param>
        /// <param name="suggestedNamespaceName">Name of the suggested namespace.</param>
        /// <param name="reuseExistingValue">if set to <c>true</c> [reuse existing value].</param>
        /// <param name="trefBehaviour">The tref behaviour.</param>
        /// <param name="logger">The logger.</param>
        /// <returns>System.String.</returns>
        string SetCoreObjectUniqueName(ICoreObject coreObject,
                                                          string suggestedEntityName, string suggestedNamespaceName,
                                                          bool reuseExistingValue, Siemens.Automation.ObjectFrame.NameService.TRefBehaviour trefBehaviour, IBatchLogger logger);

        /// <summary>
        /// Sets the name of the instance unique, independent of textual references, with no logger.
        /// </summary>
        string SetInstanceUniqueName(IInstanceObject instance, string suggestedEntityName, string suggestedNamespaceName);

        /// <summary>
        /// Sets the name of the core object unique, independent of textual references, with no logger and no reuse of its value.
        /// </summary>
        string SetCoreObjectUniqueName(ICoreObject coreObject, string suggestedEntityName, string suggestedNamespaceName);

        /// <summary>
        /// Gets the name of the unique.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="suggestedName">Name of the suggested.</param>
        /// <param name="reuseExistingValue">if set to <c>true</c> [reuse existing value].</param>
        /// <param name="trefBehaviour">The tref behaviour.</param>
        /// <returns>System.String.</returns>
        string GetUniqueName(ICoreObject coreObject, string suggestedName,
                                                bool reuseExistingValue, Siemens.Automation.ObjectFrame.NameService.TRefBehaviour trefBehaviour);


        /// <summary>
        /// Gets the display version of linked library type.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        string GetDisplayVersionOfLinkedLibraryType(ICoreObject coreObject);


        /// <summary>
        /// Gets the display version of linked library type from expando.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        string GetDisplayVersionOfLinkedLibraryTypeFromExpando(ICoreObject coreObject);

        /// <summary>
        /// Gets the display name of the given instance.
        /// </summary>
        /// <param name="instanceObject">The instance object.</param>
        /// <returns>The display name of the given instance if it is valid otherwise null will be returned.</returns>
        string GetDisplayNameFromInstance(ILogicObject instanceObject);

        /// <summary>
        /// Gets the state of linked library type.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        CoreLibObjectState GetStateOfLinkedLibraryType(ICoreObject coreObject);


        /// <summary>
        /// Gets the state of linked library type from expando.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        CoreLibObjectState GetStateOfLinkedLibraryTypeFromExpando(ICoreObject coreObject);


        /// <summary>
        /// Gets the is user library element expando attribute.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        CoreXmlBlob GetIsUserLibraryElementExpandoAttribute(ICoreObject coreObject);


        /// <summary>
        /// Sets the is user library element expando attribute.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="coreXmlBlob">The core XML BLOB.</param>
        /// <returns></returns>
        bool SetIsUserLibraryElementExpandoAttribute(ICoreObject coreObject, CoreXmlBlob coreXmlBlob);


        /// <summary>
        /// Removes the is user library element expando attribute.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        bool RemoveIsUserLibraryElementExpandoAttribute(ICoreObject coreObject);


        /// <summary>
        /// Tries the get corresponding version in target persistence.
        /// </summary>
        /// <param name="versionObject">The version object.</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="versionInTarget">The version in target.</param>
        /// <returns><c>true</c> if succeeded, <c>false</c> otherwise.</returns>
        bool TryGetCorrespondingVersionInTargetPersistence(IVersionObject versionObject, ICoreObject controllerTarget, out IVersionObject versionInTarget);

        /// <summary>
        /// Determines if unused type instances should be deleted.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        bool DetermineIfUnusedTypeInstancesShouldBeDeleted(ICoreObject coreObject);

        /// <summary>
        /// Gets the disable deletion of unused type instances setting value.
        /// </summary>
        /// <param name="coreObject">The Core Object.</param>
        /// <returns></returns>
        bool GetDisableDeletionOfUnusedTypeInstancesSettingValue(ICoreObject coreObject);


        /// <summary>
        /// Collects the dependency information for the given version object.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="versionObject">The version object.</param>
        /// <returns>The dependency information for the given version object.</returns>
        IDictionary<string, IDependencyInformationContainer> CollectDependencyInformationOnVersionObject(ICoreObject controllerTarget, IByCopyVersionObject versionObject);

        /// <summary>
        /// Retrieves the dependency information from version.
        /// </summary>
        /// <param name="versionObject">The version object.</param>
        /// <returns>The dependency information or an empty list </returns>
        IDictionary<string, IDependencyInformationContainer> RetrieveDependencyInformationFromVersion(ILogicObject versionObject);

        /// <summary>
        /// Fills the dependency Information dictionary from XML reader.
        /// </summary>
        /// <param name="xmlReader">The XML reader.</param>
        /// <param name="dependencyInformation">The dependency information.</param>
        void FillDependencyInformationDictionaryFromXmlReader(XmlReader xmlReader,
                                                              IDictionary<string,
                                                              IDependencyInformationContainer>
                                                              dependencyInformation);


        /// <summary>
        /// Stores the dependency information on version object.
        /// </summary>
        /// <param name="dependencyInformation">The dependency information.</param>
        /// <param name="versionObject">The version object.</param>
        void StoreDependencyInformationOnVersionObject(
            IDictionary<string, IDependencyInformationContainer> dependencyInformation, ILogicObject versionObject);

        /// <summary>
        /// Creates the core XML BLOB from dependency information.
        /// </summary>
        /// <param name="dependencyInformation">The dependency information.</param>
        /// <returns>CoreXmlBlob.</returns>
        CoreXmlBlob CreateCoreXmlBlobFromDependencyInformation(
           IDictionary<string, IDependencyInformationContainer> dependencyInformation);



        /// <summary>
        /// Triggers the load relevant time stamp on visible part of version.
        /// </summary>
        /// <param name="versionObject">The version object.</param>
        void TriggerLoadRelevantTimeStampOnVisiblePartOfVersion(ILogicObject versionObject);


        /// <summary>
        /// Triggers the load relevant time stamp on instances of version in project.
        /// </summary>
        /// <param name="versionObject">The version object.</param>
        void TriggerLoadRelevantTimeStampOnInstancesOfVersionInProject(IVersionObject versionObject);

        /// <summary>
        /// Triggers the load relevant time stamp on core object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        void TriggerLoadRelevantTimeStampOnCoreObject(ICoreObject coreObject);


        /// <summary>
        /// Triggers the load relevant time stamp on core object.
        /// </summary>
        /// <param name="iecplObject">The iecpl object.</param>
        void TriggerLoadRelevantTimeStampOnCoreObject(IIECPLObject iecplObject);

        /// <summary>
        /// Finds the appropriate root folder. 
        /// Determines which root folder is appropriate for the given context.
        /// </summary>
        /// <param name="scopeObject">The scope object.</param>
        /// <param name="coreObject">The core object.</param>
        /// <returns>IBrowsable.</returns>
        IBrowsable FindAppropriateRootFolder(ICoreObject scopeObject, ICoreObject coreObject);

        /// <summary>
        /// Gets the library type system folder from library.
        /// </summary>
        /// <param name="libraryCoreObject">The library core object.</param>
        /// <returns>ICoreObject.</returns>
        ICoreObject GetLibraryTypeSystemFolderFromLibrary(ICoreObject libraryCoreObject);


        /// <summary>
        /// Gets the master copy system folder from library.
        /// </summary>
        /// <param name="libraryCoreObject">The library core object.</param>
        /// <returns>ICoreObject.</returns>
        ICoreObject GetMasterCopySystemFolderFromLibrary(ICoreObject libraryCoreObject);

        /// <summary>
        /// Gets the folder from the controller target.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="folderName">Name of the folder.</param>
        /// <returns>ICoreObject.</returns>
        ICoreObject GetFolderFromControllerTarget(ICoreObject controllerTarget, string folderName);

        /// <summary>
        /// Creates the library instantiate command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="targetFolder">The target folder.</param>
        /// <param name="sourceObject">The source object.</param>
        /// <returns>ICommand.</returns>
        ICommand CreateLibraryInstantiateCommand(ICommandProcessor commandProcessor, IBrowsable targetFolder, IBrowsable sourceObject);


        /// <summary>
        /// Gets the controller target from project device.
        /// </summary>
        /// <param name="projectDevice">The project device.</param>
        /// <returns>ICoreObject.</returns>
        ICoreObject GetControllerTargetFromProjectDevice(ICoreObject projectDevice);

        /// <summary>
        /// Gets the IECPL package containers from target.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <returns>IList&lt;IPackageContainer&gt;.</returns>
        IList<Automation.CommonServices.ReleaseManagement.IPackageContainer> GetIecplPackageContainersFromTarget(ICoreObject controllerTarget);


        /// <summary>
        /// Allows the project target to use new library content.
        /// By changing the S7-1200/1500 controller target type to 'unspecific' and back to 'specific' all available instructions will be updated to the current state - regarding to the installed packages.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        void ChangeS7ControllerTargetToUnspecific(ICoreObject controllerTarget);


        /// <summary>
        /// Gets the master copy of visible part.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>ICoreObject.</returns>
        ICoreObject GetMasterCopyOfVisiblePart(ICoreObject coreObject);

        /// <summary>
        /// Recreates the dependencies for library type instances.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="makeContext">The make context.</param>
        /// <returns>MakeState</returns>
        MakeState RecreateDependenciesForLibraryTypeInstances(ICoreObject block, IMakeContext makeContext);

        /// <summary>
        /// Checks for user block calls.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="makeContext">The make context.</param>
        bool CheckForUserBlockCalls(ICoreObject coreObject, IMakeContext makeContext);
        
        /// <summary>
        /// Checks for user block calls.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        DependencyCheckResult CheckForUserBlockCalls(ICoreObject coreObject);
    }
    #endregion
}
