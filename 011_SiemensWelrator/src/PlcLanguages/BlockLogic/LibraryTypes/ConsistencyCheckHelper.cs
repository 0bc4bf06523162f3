using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.DomainServices.UI.CompileService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Offers a mechanism to check typical library elements for consistency.
    /// This class represents a Singleton, that means there is no public constructor.
    /// The public static field "Instance" delivers the only one instance, which will be allocated and than reused.
    /// </summary>
    public sealed class ConsistencyCheckHelper : IConsistencyCheckHelper
    {
        #region Construction

        /// <summary>
        /// The facades default to their shared instances and can be replaced through the public
        /// properties; every check below goes through whichever facade is set at call time.
        /// </summary>
        private ConsistencyCheckHelper()
        {
            m_IecplFacade = IecplUtilitiesFacade.Instance;
            m_LibraryTypeHelperFacade = LibraryTypes.LibraryTypeHelperFacade.Instance;
        }
        #endregion

        #region Public Members
        /// <summary>
        /// Property <see cref="IecplFacade"/>.
        /// Facade to retrieve language specific capabilities
        /// </summary>
        public IIecplFacade IecplFacade
        {
            get
            {
                return m_IecplFacade;
            }
            set
            {
                m_IecplFacade = value;
            }
        }

        /// <summary>
        /// Property <see cref="LibraryTypeHelperFacade"/>.
        /// Facade to retrieve language specific library type capabilities.
        /// </summary>
        public ILibraryTypeHelperFacade LibraryTypeHelperFacade
        {
            get
            {
                return m_LibraryTypeHelperFacade;
            }
            
            set
            {
                m_LibraryTypeHelperFacade = value;
            }
        }

        #endregion

        #region Private Members

        private IIecplFacade m_IecplFacade;

        private ILibraryTypeHelperFacade m_LibraryTypeHelperFacade;

        private ILibraryDependencyHelper m_LibraryDependencyHelper;

        /// <summary>Helper object, which helps to handle dependency information for transition from using IdentDependency to TypeLibElementDependency</summary>
        private ILibraryDependencyHelper LibraryDependencyHelper
        {
            get
            {
                // The dependency helper is created on first use and then reused for all later
                // calls on this singleton.
                if (m_LibraryDependencyHelper == null)
                {
                    m_LibraryDependencyHelper = new LibraryDependencyHelper();
                }

                return m_LibraryDependencyHelper;
            }
        }
        #endregion

        /// <summary>
        /// Helper method to check and correct the library dependencies on compilation.
        /// </summary>
        /// <param name="coreObjects">Core objects to be checked and corrected (must not be null)</param>
        /// <param name="commandProcessor">The command processor (must not be null)</param>
        /// <param name="compileViewLogic">The compile view logic (must not be null)</param>
        /// <param name="compileOutputViewFeedbackContext">The feedback context of the compile output view (must not be null)</param>
        /// <param name="feedbackService">Service to collect, report and display messages to the user.</param>
        /// <returns>If the dependencies could be checked and corrected without any errors, <c>true</c> is returned, otherwise <c>false</c>.</returns>
        #region ICompileManager

        public bool CheckConsistency_Compile(List<ICoreObject> coreObjects, ICommandProcessor commandProcessor, ICompileViewLogic compileViewLogic, IFeedbackContext compileOutputViewFeedbackContext, IFeedbackService feedbackService)
        {
            if (coreObjects == null)
                throw new ArgumentNullException("coreObjects");

            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            if (compileViewLogic == null)
            {
                throw new ArgumentNullException("compileViewLogic");
            }

            if (compileOutputViewFeedbackContext == null)
            {
                throw new ArgumentNullException("compileOutputViewFeedbackContext");
            }

            if (feedbackService == null)
            {
                throw new ArgumentNullException("feedbackService");
            }

            bool retVal = true;
            IList<string> invalidVersions = null;

            // Check and correct library types
            retVal = LibraryTypeHelperFacade.Compile(coreObjects, commandProcessor, compileViewLogic, compileOutputViewFeedbackContext, out invalidVersions);

            // Any failure is reported by throwing a UserException, so this method only ever
            // returns true.
            if (!retVal)
            {
                // An empty list of invalid versions means the failure cannot be blamed on a
                // specific version, so the general error is raised and names the controller target
                // of the first core object instead.
                String invalidVersionsString = String.Join(", ", invalidVersions.ToArray());
                if (invalidVersionsString == String.Empty)
                {
                    var blockName = IecplFacade.GetControllerTarget(coreObjects[0]).GetName();
                    throw new UserException("FeedbackBlocklogic", "BL_LIBRARY_GENERAL_COMPILE_ERROR", new MessageCellParameters(null, blockName).GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray());
                }
                else
                {
                    // The message lists the invalid versions joined by ", ", for example "A, B"
                    // for two versions.
                    throw new UserException("FeedbackBlocklogic", "BL_LIBRARY_UTC_COMPILE_ERROR", new MessageCellParameters(null, invalidVersionsString).GetParameters().Select(i => (MultilingualText)i.ToString()).ToArray());
                }
            }

            return retVal;
        }

        /// <summary>
        /// Clears all messages in the compile output view with the indicated feedback context.
        /// </summary>
        /// <param name="compileOutputViewFeedbackContext">Feedback context (should not be null)</param>
        public void CheckConsistency_ClearFeedbackMessages(IFeedbackContext compileOutputViewFeedbackContext)
        {
            if (compileOutputViewFeedbackContext == null)
                throw new ArgumentNullException("compileOutputViewFeedbackContext");

            compileOutputViewFeedbackContext.ActiveMessageList.Clear();
        }
        #endregion

        /// <summary>
        /// Helper method to check and correct a library type instance and its parent dependencies.
        /// </summary>
        /// <param name="instantiationMode">Determines how to instantiate dependencies</param>
        /// <param name="instanceObject">Instance object (must not be null)</param>
        /// <param name="versionObject">Version object (must not be null)</param>
        /// <param name="target">Target (must not be null)</param>
        /// <param name="logger">Logger</param>
        /// <param name="feedbackContext">Feedback context</param>
        /// <param name="messageCells">Message cells</param>
        /// <param name="instancesOfVersionsOnTarget">Instances of versions on target (can be empty, but should not be null)</param>
        /// <returns>If dependencies could be checked and corrected without any errors, <c>true</c> is returned, otherwise <c>false</c>.</returns>
        #region ILibraryManager

        public bool CheckAndCorrectDependenciesOfInstance(DependencyInstantiationMode instantiationMode, IInstanceObject instanceObject, IByCopyVersionObject versionObject, IBrowsable target, IBatchLogger logger, IFeedbackContext feedbackContext, IList<IMessageCell> messageCells, IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget)
        {
            if (instanceObject == null)
            {
                throw new ArgumentNullException("instanceObject");
            }

            if (instanceObject.CoreObject == null)
            {
                throw new ArgumentException("CoreObject");
            }

            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            if (versionObject.CoreObject == null)
            {
                throw new ArgumentException("CoreObject");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (instancesOfVersionsOnTarget == null)
            {
                throw new ArgumentNullException("instancesOfVersionsOnTarget");
            }

            // The controller target is taken from the instance, so the lookups below only search
            // the instance's own controller target.
            ICoreObject controllerTarget = IecplFacade.GetControllerTarget(instanceObject.CoreObject);

            // Check and correct parent dependencies + AdditionalObjects of instance
            bool retVal = CheckAndCorrectParentDependenciesOfInstance(instantiationMode, null, instanceObject, versionObject, target, logger, feedbackContext, messageCells, instancesOfVersionsOnTarget);

            // Check and correct the child dependencies + AdditionalObjects of instance
            IInstanceObject instance = LibraryTypeHelperFacade.GetInstanceOfVersionOnTarget(versionObject, controllerTarget, instancesOfVersionsOnTarget);
            // The child check runs even when the parent check failed, so every problem found is
            // corrected in one pass; the result is false if either check fails.
            if (!CheckAndCorrectChildDependenciesOfInstance(instantiationMode, instance, versionObject, target, logger, feedbackContext, messageCells, instancesOfVersionsOnTarget))
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Helper method to check and correct library dependencies of a library type object instance.
        /// </summary>
        /// <param name="instantiationMode">Determines how to instantiate dependencies</param>
        /// <param name="instanceObject">Instance object (must not be null)</param>
        /// <param name="versionObject">Version object (must not be null)</param>
        /// <param name="target">Target</param>
        /// <param name="logger">Logger</param>
        /// <param name="feedbackContext">Feedback context</param>
        /// <param name="messageCells">Message cells</param>
        /// <param name="instancesOfVersionsOnTarget">Instances of versions on target (can be empty, but should not be null)</param>
        /// <returns>If dependencies could be checked and corrected without any errors, <c>true</c> is returned, otherwise <c>false</c>.</returns>
        public bool CheckAndCorrectChildDependenciesOfInstance(DependencyInstantiationMode instantiationMode, ILogicObject instanceObject, IByCopyVersionObject versionObject, IBrowsable target, IBatchLogger logger, IFeedbackContext feedbackContext, IList<IMessageCell> messageCells, IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget)
        {
            if (instanceObject == null)
            {
                throw new ArgumentNullException("instanceObject");
            }

            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            if (messageCells == null)
            {
                throw new ArgumentNullException("messageCells");
            }

            if (instancesOfVersionsOnTarget == null)
            {
                throw new ArgumentNullException("instancesOfVersionsOnTarget");
            }

            bool retVal = true;

            // Depending instances are looked up on the controller target of instanceObject, not on
            // the given target folder.
            ICoreObject controllerTarget = IecplFacade.GetControllerTarget(instanceObject.CoreObject);

            //Check and correct depending versions of the version
            IList<IByCopyVersionObject> dependVersions = versionObject.GetVersionsWhichThisVersionDependsOn();
            foreach (IByCopyVersionObject dependVersion in dependVersions)
            {
                // A null result means the version this one depends on has no instance on the
                // controller target yet.
                IInstanceObject dependInstance = LibraryTypeHelperFacade.GetInstanceOfVersionOnTarget(dependVersion, controllerTarget, instancesOfVersionsOnTarget);

                // Check if an instance for dependVersion exists
                if (dependInstance == null)
                {
                    // Instantiate it
                    IBrowsable targetDependVersion = DetermineFolderForDependentVersion(target.GetBaseUnitData(), target, versionObject, dependVersion);

                    // The flag starts as true so that a swallowed RecoverableException counts as
                    // success; only the out value from a completed instantiation can make it
                    // false.
                    bool isNotCyclicDependencyInInterface = true;
                    //-CQ-Ignore: EmptyGeneralCatchClause
                    try
                    {
                        (dependVersion as ByCopyIECPLVersionLogicObject).InstantiateWithDependencies(instantiationMode, targetDependVersion, logger, feedbackContext, messageCells, instancesOfVersionsOnTarget, out isNotCyclicDependencyInInterface);
                    }
                    catch (RecoverableException)
                    {
                        // It is possible, when we have a client object with 2 Adding master dependencies, 
                        // that one of them is instanced with mode "InstantiateAllVersionsWhichAreNotInstantiated",
                        // but one of its slaves is not instanced because it has already an instance with a different visible part.
                        // In this case an exception is thrown in the interface builder, which we can ignore in this case.
                        // The exception is only ignored in the "InstantiateAllVersionsWhichAreNotInstantiated" mode.
                        if (instantiationMode != DependencyInstantiationMode.InstantiateAllVersionsWhichAreNotInstantiated)
                        {
                            throw;
                        }
                    }

                    // A cyclic dependency in the interface does not stop the loop; the remaining
                    // dependencies are still handled and only the overall result becomes false.
                    if (!isNotCyclicDependencyInInterface)
                    {
                        retVal = false;
                    }
                }

                else
                {
                    // Check depend version
                    if (!CheckAndCorrectParentDependenciesOfInstance(instantiationMode, versionObject, dependInstance, dependVersion, target, logger, feedbackContext, messageCells, instancesOfVersionsOnTarget))
                    {
                        retVal = false;
                    }
                }
            }

            return retVal;
        }
        #endregion

        public bool RetrieveIdentsOnSourceToTargetDeterminedByVersionDependencyInformation(IDictionary<string, IDependencyInformationContainer> versionDependencyInformation, ICoreObject caller, ICoreObject callee, Guid dependencyVersionGuid, out IList<TypeLibElementDependency> relatedIdents)
        {
            if (versionDependencyInformation == null)
            {
                throw new ArgumentNullException("versionDependencyInformation");
            }

            if (caller == null)
            {
                throw new ArgumentNullException("caller");
            }

            if (callee == null)
            {
                throw new ArgumentNullException("callee");
            }

            bool retVal = false;
            // calleeName is compared with the customer type part names stored in the dependency
            // information, so it must end up in the same form those names were registered in.
            string calleeName = callee.GetName();

            string cryptedName;
            // If given name is cryptic, try to find the user defined variant
            if (calleeName.Contains('"') && LibraryDependencyHelper.TryGetCrypticName(calleeName, out cryptedName))
            {
                calleeName = cryptedName;
            }

            // Guid.ToString() gives the lowercase, hyphenated 36-character form, and the stored
            // DependencyVersionGuid strings are compared with ==, so they only match if they were
            // stored in that exact form.
            String guid = dependencyVersionGuid.ToString();

            // relatedIdents is always a new list, even when false is returned, so callers can read
            // it without a null check.
            relatedIdents = new List<TypeLibElementDependency>();

            foreach (TypeLibElementDependency dependIdent in LibraryTypeHelperFacade.GetFbFcMfbIdents(caller))
            {
                // Check whether the ident is fitting a callIdent to typical library objects
                if (LibraryTypeHelperFacade.IsIdentRelevantForLibraryTypes(dependIdent))
                {
                    string dependIdentSymbolicName = dependIdent.Name;

                    // If ident has a cryptic name, try to find the name under which the dependency was registered
                    string userDefinedName;
                    if (dependIdentSymbolicName.Contains('"') && LibraryDependencyHelper.TryGetCrypticName(dependIdentSymbolicName, out userDefinedName))
                    {
                        dependIdentSymbolicName = userDefinedName;
                    }

                    IDependencyInformationContainer dependencyInformation;
                    // The primary match uses the ident's symbolic name as the key; a hit only
                    // counts if both the version guid and the customer type part name agree with
                    // the callee.
                    if (versionDependencyInformation.TryGetValue(dependIdentSymbolicName, out dependencyInformation))
                    {
                        // Check wether the callIdent is matching in symbolic name and customer type part.
                        if ((dependencyInformation.DependencyVersionGuid == guid) && (dependencyInformation.DependencyCustomerTypePartName == calleeName))
                        {
                            retVal = true;
                            relatedIdents.Add(dependIdent);
                        }
                    }
                    //no entry with symbolic name as key found in compilation version object
                    //check customerTypePartName instead
                    else if (dependIdentSymbolicName == calleeName)
                    {
                        foreach (IDependencyInformationContainer dependInformation in versionDependencyInformation.Values)
                        {
                            // Check wether the callIdent is matching in customer type part and version guid.
                            if ((dependInformation.DependencyCustomerTypePartName == calleeName) && (dependInformation.DependencyVersionGuid == guid))
                            {
                                retVal = true;
                                relatedIdents.Add(dependIdent);
                                // The break adds each ident at most once, even if several entries
                                // match it.
                                break;
                            }
                        }
                    }
                }
            }

            // True means at least one ident was added to relatedIdents.
            return retVal;
        }

        /// <summary>
        /// Helper method to find the appropriate root folder for a given version in the controller target.
        /// </summary>
        /// <param name="controllerTarget">controller target (must not be null)</param>
        /// <param name="version">Version (must not be null)</param>
        /// <returns>Appropriate root folder for the version object in the controller target</returns>
        public IBrowsable DetermineRootFolderForVersion(ICoreObject controllerTarget, IVersionObject version)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Determine "visible part" of version
            ICoreObject versionVisiblePart = IecplLibraryTypeHelper.GetVisiblePartFromVersionObject(version);

            // The root folder is chosen from the visible part of the version, not from the version
            // object itself.
            return LibraryTypeHelperFacade.FindAppropriateRootFolder(controllerTarget, versionVisiblePart);
        }

        #region private members
        /// <summary>
        /// Helper method to check and correct library dependencies of the parent version object to a library type instance.
        /// </summary>
        /// <param name="instantiationMode">Determines how to instantiate dependencies</param>
        /// <param name="parentVersionObject">Parent version object</param>
        /// <param name="instanceObject">Instance object (must not be null)</param>
        /// <param name="versionObject">Version object (must not be null)</param>
        /// <param name="target">Target</param>
        /// <param name="logger">Logger</param>
        /// <param name="feedbackContext">Feedback context</param>
        /// <param name="messageCells">Message cells</param>
        /// <param name="instancesOfVersionsOnTarget">Instances of versions on target (can be empty, but should not be null)</param>
        /// <returns>If dependencies could be checked and corrected without any errors, <c>true</c> is returned, otherwise <c>false</c>.</returns>
        private bool CheckAndCorrectParentDependenciesOfInstance(DependencyInstantiationMode instantiationMode, IVersionObject parentVersionObject, IInstanceObject instanceObject, IByCopyVersionObject versionObject, IBrowsable target, IBatchLogger logger, IFeedbackContext feedbackContext, IList<IMessageCell> messageCells, IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget)
        {
            bool overallResult = true;
            // This flag is passed through every relink call in this method, so the library types
            // updated event fires at most once per call of this method.
            bool userDefinedLibraryTypesUpdatedEventFired = false;
            ICoreObject controllerTarget = IecplFacade.GetControllerTarget(instanceObject.CoreObject);
            // This guid is compared as a string with the DependencyVersionGuid of each depending
            // version's dependency information.
            Guid versionGuid = versionObject.CoreObject.GetAttributeSet<IVersionInfo>().VersionGuid;
            // The client DLCs are taken from the instance and reused for every depending instance,
            // so additional objects are collected the same way on both sides.
            IList<IHandleClientSpecificObjects> clientDlcsAddingDependencies
                = LibraryTypeHelperFacade.RetrieveClientDlcsAddingDependencies(instanceObject.CoreObject);

            // Get visible part (default visible part of version object)
            ICoreObject mainVisiblePart = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionObject(versionObject);

            // Retrieve additional objects of instance
            IDictionary<Guid, ICoreObject> instanceAdditionalObjectsWithGuid =
                LibraryTypeHelperFacade.RetrieveAdditionalObjectsWithGuidFromClients(
                    clientDlcsAddingDependencies, instanceObject.CoreObject);

            // Determine all versions which depend on versionObject
            IEnumerable<IVersionObject> versionsWhichDependOnThisVersion = DetermineVersionsWhichDependOnThisVersion(parentVersionObject, versionObject);

            // Check and correct parent dependencies
            foreach (IByCopyVersionObject dependingVersion in versionsWhichDependOnThisVersion)
            {
                IInstanceObject dependingInstance = LibraryTypeHelperFacade.GetInstanceOfVersionOnTarget(dependingVersion, controllerTarget, instancesOfVersionsOnTarget);
                // Depending versions that have no instance on this controller target need no
                // correction and are skipped.
                if (dependingInstance != null)
                {
                    IDictionary<ICoreObject, ICoreObject> sourceAndTargetCoreObjectPairs = new PEDictionary<ICoreObject, ICoreObject>();
                    IDictionary<Guid, ICoreObject> instancesOfVersionAdditionalObjectsWithGuid = new PEDictionary<Guid, ICoreObject>();

                    // Check and correct main object
                    ICoreObject instanceMainVisiblePart = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionObject(dependingVersion);
                    // The version's main visible part is paired with the depending instance so
                    // that both can be compared ident by ident.
                    sourceAndTargetCoreObjectPairs.Add(instanceMainVisiblePart, dependingInstance.CoreObject);

                    // Check and correct client adding objects             
                    IDictionary<Guid, ICoreObject> dependingInstancesAdditionalObjectsWithGuid =
                        LibraryTypeHelperFacade.RetrieveAdditionalObjectsWithGuidFromClients(
                            clientDlcsAddingDependencies, dependingInstance.CoreObject);
                    foreach (var additionalObject in dependingInstancesAdditionalObjectsWithGuid)
                    {
                        string additionalObjectName = additionalObject.Value.GetName();
                        String clientRole;
                        // The role is read from the object name first; GetClientRole is only asked
                        // when the name gives none.
                        LibraryDependencyHelper.TryGetRole(additionalObjectName, out clientRole);

                        if (String.IsNullOrEmpty(clientRole))
                        {
                            clientRole = GetClientRole(dependingVersion, additionalObject.Value);
                        }

                        ICoreObject dependingInstanceAdditionalObject = IecplLibraryTypeHelper.GetClientSpecificVisiblePartOfVersionObject(dependingVersion, additionalObject.Key, clientRole);
                        // Additional objects for which the version has no client-specific visible
                        // part are left out of the consistency check and of the relinking.
                        if (dependingInstanceAdditionalObject != null)
                        {
                            sourceAndTargetCoreObjectPairs.Add(dependingInstanceAdditionalObject, additionalObject.Value);
                            instancesOfVersionAdditionalObjectsWithGuid.Add(additionalObject.Key, dependingInstanceAdditionalObject);
                        }
                    }

                    // Check type instance consistency
                    if (CheckTypeInstanceConsistency(sourceAndTargetCoreObjectPairs))
                    {
                        // We have no type instance consistency problem, so check for wrong type relations of references
                        IDictionary<String, IDependencyInformationContainer> dependInformationDict = LibraryTypeHelperFacade.RetrieveDependencyInformationFromVersion(dependingVersion);

                        // Check instance of dependingVersion
                        IList<TypeLibElementDependency> relatedIdents;
                        // The main visible part of the depending version is checked against the
                        // main visible part of versionObject, and matching idents are relinked to
                        // the current instance.
                        if (RetrieveIdentsOnSourceToTargetDeterminedByVersionDependencyInformation(dependInformationDict, instanceMainVisiblePart, mainVisiblePart, versionGuid, out relatedIdents))
                        {
                            // The returned flag replaces the local one, so once the event has
                            // fired, later relinks in this call do not fire it again.
                            userDefinedLibraryTypesUpdatedEventFired = RelinkIdentsOnSourceToTarget(relatedIdents, dependingInstance.CoreObject, instanceObject.CoreObject, controllerTarget, userDefinedLibraryTypesUpdatedEventFired);
                        }

                        // Check additional objects of dependingVersion
                        foreach (var additionalObject in dependingInstancesAdditionalObjectsWithGuid)
                        {
                            Guid additionalObjectGuid = additionalObject.Key;
                            string additionalObjectName = additionalObject.Value.GetName();
                            String clientRole;
                            LibraryDependencyHelper.TryGetRole(additionalObjectName, out clientRole);

                            if (String.IsNullOrEmpty(clientRole))
                            {
                                clientRole = GetClientRole(dependingVersion, additionalObject.Value);
                            }

                            ICoreObject additionalObjectOfDependingInstance = additionalObject.Value;
                            // Additional objects are only relinked when both the instance and the
                            // depending version carry an object with the same guid.
                            if (instanceAdditionalObjectsWithGuid.ContainsKey(additionalObjectGuid) && instancesOfVersionAdditionalObjectsWithGuid.ContainsKey(additionalObjectGuid))
                            {
                                ICoreObject additionalObjectOfInstance = instanceAdditionalObjectsWithGuid[additionalObjectGuid];
                                ICoreObject instanceOfAdditionalObjectOfVersion = instancesOfVersionAdditionalObjectsWithGuid[additionalObjectGuid];
                                ICoreObject additionalObjectOfVersion = IecplLibraryTypeHelper.GetClientSpecificVisiblePartOfVersionObject(versionObject, additionalObjectGuid, clientRole);

                                // Without a matching client-specific visible part on either side,
                                // no ident can be matched and the object is left unchanged.
                                if (instanceOfAdditionalObjectOfVersion != null && additionalObjectOfVersion != null)
                                {
                                    if (RetrieveIdentsOnSourceToTargetDeterminedByVersionDependencyInformation(dependInformationDict, instanceOfAdditionalObjectOfVersion, additionalObjectOfVersion, versionGuid, out relatedIdents))
                                    {
                                        userDefinedLibraryTypesUpdatedEventFired = RelinkIdentsOnSourceToTarget(relatedIdents, additionalObjectOfDependingInstance, additionalObjectOfInstance, controllerTarget, userDefinedLibraryTypesUpdatedEventFired);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A failed re-instantiation makes the overall result false but does not
                        // stop the other depending versions from being processed.
                        if (!ReInstantiate(instantiationMode, controllerTarget, dependingInstance, dependingVersion, dependingInstancesAdditionalObjectsWithGuid, clientDlcsAddingDependencies, logger, feedbackContext, messageCells, instancesOfVersionsOnTarget))
                        {
                            overallResult = false;
                        }
                    }
                }
            }

            return overallResult;
        }

        /// <summary>
        /// Get the client role (default value 0)
        /// Currently only used for PID Controller (SFun/SFB)
        /// </summary>
        /// <param name="versionObject"></param>
        /// <param name="coreObject"></param>
        /// <returns></returns>
        private string GetClientRole(IByCopyVersionObject versionObject, ICoreObject coreObject)
        {
            // The client DLCs are taken from the version object, not from the instance.
            IList<IHandleClientSpecificObjects> clientsDlcs = LibraryTypeHelperFacade.RetrieveClientDlcsAddingDependencies(versionObject.CoreObject);
            foreach (IHandleClientSpecificObjects clientDlc in clientsDlcs)
            {
                bool isClientBlock = clientDlc.IsClientBlock(coreObject);
                if (isClientBlock)
                {
                    return clientDlc.Role.ToString();
                }
            }

            // An empty role means no client DLC claims the object as its client block.
            return string.Empty;
        }

        private static IEnumerable<IVersionObject> DetermineVersionsWhichDependOnThisVersion(IVersionObject parentVersionObject, IByCopyVersionObject versionObject)
        {
            IEnumerable<IVersionObject> versionsWhichDependOnThisVersion;
            // With no parent, every version that depends on versionObject is checked; with a
            // parent, only that one relation is checked.
            if (parentVersionObject == null)
            {
                versionsWhichDependOnThisVersion = versionObject.GetVersionsWhichDependOnThisVersion();
            }
            else
            {
                versionsWhichDependOnThisVersion = new List<IVersionObject>() { parentVersionObject };
            }
            return versionsWhichDependOnThisVersion;
        }

        private bool CheckTypeInstanceConsistency(IDictionary<ICoreObject, ICoreObject> sourceAndTargetCoreObjectPairs)
        {
            bool result = true;

            foreach (KeyValuePair<ICoreObject, ICoreObject> keyValuePair in sourceAndTargetCoreObjectPairs)
            {
                // Checking stops at the first inconsistent pair, since one mismatch is enough to
                // cause re-instantiation.
                if (!CheckTypeInstanceConsistency(keyValuePair.Key, keyValuePair.Value))
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        private bool CheckTypeInstanceConsistency(ICoreObject sourceCoreObject, ICoreObject targetCoreObject)
        {
            bool result = true;

            IList<TypeLibElementDependency> sourceInstanceIdents = LibraryTypeHelperFacade.GetFbFcMfbIdents(sourceCoreObject);
            IList<TypeLibElementDependency> targetInstanceIdents = LibraryTypeHelperFacade.GetFbFcMfbIdents(targetCoreObject);

            // If either side has no idents, the pair counts as consistent.
            if (sourceInstanceIdents.Count > 0 && targetInstanceIdents.Count > 0)
            {
                foreach (TypeLibElementDependency sourceInstanceIdent in sourceInstanceIdents)
                {
                    // Check whether the ident is relevant
                    if (LibraryTypeHelperFacade.IsIdentRelevantForLibraryTypes(sourceInstanceIdent))
                    {
                        // Search in target instance idents for an equal ident
                        bool foundSourceIdentInTargetIdents = false;
                        foreach (TypeLibElementDependency targetInstanceIdent in targetInstanceIdents)
                        {
                            // Idents are matched by RefId only; names play no part in this check.
                            if (sourceInstanceIdent.RefId == targetInstanceIdent.RefId)
                            {
                                foundSourceIdentInTargetIdents = true;
                                break;
                            }
                        }

                        // One relevant source ident missing on the target makes the pair
                        // inconsistent.
                        if (!foundSourceIdentInTargetIdents)
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Update the types of callers, which currently point to the given callee to the types pointed to by a given callself
        /// Both Coreobjects of compilation or instance versions
        /// </summary>
        /// <param name="relatedIdents">A list of dependencies which should be relinked</param>
        /// <param name="caller">Caller of the types which should be relinked</param>
        /// <param name="callee">Callee which types should be overwritten</param>
        /// <param name="controllerTarget">Context -> needed to fire an event</param>
        /// <param name="userDefinedLibraryTypesUpdatedEventFired">marks if event should be fired</param>
        private static bool RelinkIdentsOnSourceToTarget(IList<TypeLibElementDependency> relatedIdents, ICoreObject caller,
            ICoreObject callee, ICoreObject controllerTarget, bool userDefinedLibraryTypesUpdatedEventFired)
        {
            
            Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager = null;
            IDisposable identManagerCookie = null;
            bool identManagerCookieIsRelease = false;

            try
            {
                foreach (TypeLibElementDependency sourceDependang in relatedIdents)
                {
                    // Interface dependencies are relinked directly on the interface model and
                    // never need the ident manager.
                    if (sourceDependang.IsInterfaceDependency)
                    {
                        // The iface dependency must be relinked explicitely since there is no ident manager like mechanism to do so
                        Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.RelinkTypeLibSubElement( caller,
                            sourceDependang.RefId, callee);
                    }
                    else
                    {
                        // All other dependencies are handled by the ident manager

                        if (identManagerCookie == null)
                        {
                            identManager = Welrator.Lang.IdentManager.DOLInternal.Utilities.IdentManagerUtilities.GetIdentManagerFor(caller);
                            identManagerCookie = identManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.RegisterWorkFlowScopeForCurrentThreadSparse);
                        }

                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand targetOperand = (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand)identManager.Get(sourceDependang.RefId);
                        ICoreObject blockOfOperand = targetOperand.GetBlock();

                        // Idents already pointing to the callee are left alone, so no event fires
                        // when nothing changes.
                        if (blockOfOperand != callee)
                        {
                            // Before the first real relink the registration is switched to the
                            // sparse usage mode; this happens at most once per call.
                            if (!identManagerCookieIsRelease)
                            {
                                // The new registration is made before the old cookie is disposed,
                                // so the ident manager stays registered throughout the switch.
                                IDisposable releaseCookie = identManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.UseIdentManagerSparse);
                                identManagerCookie.Dispose();
                                identManagerCookie = releaseCookie;
                                identManagerCookieIsRelease = true;
                            }

                            ((Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManagerTypeLibrary)identManager).TryRelinkIdentFromSourceToTarget(targetOperand, blockOfOperand, callee);

                            // First time relinking, we cannot call that event for every relinked object, since this event must only be called when it will really be fired
                            if (!userDefinedLibraryTypesUpdatedEventFired)
                            {
                                IMDDServiceFactoryInternal internalFacade = controllerTarget.GetCommonService<IMDDServiceFactoryInternal>();

                                PEDictionary<ICoreObject, IList<ICoreObject>> updatedLibraryTypes = new PEDictionary<ICoreObject, IList<ICoreObject>>();
                                // The event lists only the callee under the controller target as
                                // the updated library type.
                                updatedLibraryTypes.Add(controllerTarget, new ICoreObject[] { callee });
                                UserDefinedLibraryTypesUpdatedEventArgs eventArgs;
                                eventArgs = new UserDefinedLibraryTypesUpdatedEventArgs(false, updatedLibraryTypes);

                                internalFacade.FireUserDefinedLibraryTypesUpdatedEvent(eventArgs);

                                userDefinedLibraryTypesUpdatedEventFired = true;
                            }
                        }
                    }
                }
            }
            finally
            {
                // The finally block disposes whichever cookie is current, whether the workflow
                // scope or the sparse one, even if a relink throws.
                if (identManagerCookie != null)
                {
                    identManagerCookie.Dispose();
                }
            }
            // The caller must pass this value into the next call to keep the event from firing
            // twice.
            return userDefinedLibraryTypesUpdatedEventFired;
        }

        private bool ReInstantiate(DependencyInstantiationMode instantiationMode, ICoreObject controllerTarget, IInstanceObject instanceObject, IVersionObject versionObject, IDictionary<Guid, ICoreObject> instanceAdditionalObjectsWithGuid, IList<IHandleClientSpecificObjects> clientDlcsAddingDependencies, IBatchLogger logger, IFeedbackContext feedbackContext, IList<IMessageCell> messageCells, IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget)
        {
            // The stale entry is removed first so that the lookup after instantiation finds the
            // new instance and not the old one.
            instancesOfVersionsOnTarget.Remove(versionObject);

            // To throw away the versionObject Link
            versionObject.CoreObject.RemoveLink(CoreObject.IsTypeOf, instanceObject.CoreObject);

            // The new instance is created in the same folder as the old one.
            IBrowsable targetInstantiateVersion = (IBrowsable)instanceObject.CoreObject.GetParent();

            // The instantiation sets this flag through its out parameter, and the method returns
            // it as its result.
            bool isNotCyclicDependencyInInterface = false;
            // This cast requires versionObject to be a ByCopyIECPLVersionLogicObject; any other
            // type throws InvalidCastException.
            ByCopyIECPLVersionLogicObject versionObjectImpl = (ByCopyIECPLVersionLogicObject)versionObject;
            versionObjectImpl.InstantiateWithDependencies(instantiationMode, targetInstantiateVersion, logger,
                feedbackContext, messageCells, instancesOfVersionsOnTarget, out isNotCyclicDependencyInInterface, true);

            IInstanceObject reInstance = LibraryTypeHelperFacade.GetInstanceOfVersionOnTarget(versionObject, controllerTarget, instancesOfVersionsOnTarget);

            // Retrieve additional objects of new instance
            IDictionary<Guid, ICoreObject> newInstanceAdditionalObjectsWithGuid =
                LibraryTypeHelperFacade.RetrieveAdditionalObjectsWithGuidFromClients(
                    clientDlcsAddingDependencies, reInstance.CoreObject);

            // Relink type relations (depend on ident manager)
            IDictionary<ICoreObject, ICoreObject> sourceAndTargetCoreObjectPairs = new PEDictionary<ICoreObject, ICoreObject>
                                                                                       {
                                                                                           { instanceObject.CoreObject, reInstance.CoreObject }
                                                                                       };
            // Old additional objects with no counterpart on the new instance are not relinked but
            // are still deleted below.
            foreach (var additionalObject in instanceAdditionalObjectsWithGuid)
            {
                if (newInstanceAdditionalObjectsWithGuid.ContainsKey(additionalObject.Key))
                {
                    sourceAndTargetCoreObjectPairs.Add(additionalObject.Value,
                                                       newInstanceAdditionalObjectsWithGuid[additionalObject.Key]);
                }
            }

            // Operands, data blocks and tags are moved to the new objects while the old objects
            // still exist, so every reference is redirected before the old objects are deleted.
            foreach (KeyValuePair<ICoreObject, ICoreObject> keyValuePair in sourceAndTargetCoreObjectPairs)
            {
                ICoreObject sourceObject = keyValuePair.Key;
                ICoreObject targetObject = keyValuePair.Value;

                // Relink type relations                
                LibraryTypeHelperFacade.RelinkTypeOperandsFromSourceToTarget(sourceObject, targetObject, false);

                using (ICoreObjectCollection relatedDBs = LibraryTypeHelperFacade.GetRelatedDBs(sourceObject))
                {
                    LibraryTypeHelperFacade.RelinkDataBlocksFromSourceToTarget(relatedDBs, sourceObject, targetObject);
                }

                using (ICoreObjectCollection relatedTags = LibraryTypeHelperFacade.GetRelatedTags(sourceObject))
                {
                    LibraryTypeHelperFacade.RelinkTagsFromSourceToTarget(relatedTags, sourceObject, targetObject);
                }
            }

            // Delete old instance with all its additional objects (after the new version was instantiated)
            List<ICoreObject> coreObjectsToDelete = new List<ICoreObject>()
                                                    {
                                                        instanceObject.CoreObject
                                                    };
            coreObjectsToDelete.AddRange(instanceAdditionalObjectsWithGuid.Values);
            // The old instance and all its additional objects are deleted together in one call.
            controllerTarget.Context.DeleteObjects(coreObjectsToDelete.ToArray());

            // Name the new objects of client blocks like the old ones (after the old objects have been deleted)
            foreach (KeyValuePair<ICoreObject, ICoreObject> coreObjectPair in sourceAndTargetCoreObjectPairs)
            {
                ICoreObject sourceObject = coreObjectPair.Key;
                ICoreObject targetObject = coreObjectPair.Value;

                targetObject.SetName(sourceObject.GetName());
            }

            // Output version instantiate feedback message
            ByCopyIECPLVersionLogicObject.AddInstantiationFeedbackMessageOnCompile(feedbackContext, versionObjectImpl.VersionReInstantiatedFeedbackMessageId, messageCells, reInstance, LibraryTypeHelperFacade);

            // Output version instantiate logger entry
            ByCopyIECPLVersionLogicObject.AddInstantiationLoggerEntry(logger, reInstance, LibraryTypeHelperFacade);

            // False means a cyclic dependency was found in the interface during re-instantiation.
            return isNotCyclicDependencyInInterface;
        }

        private IBrowsable DetermineFolderForDependentVersion(ICoreObject controllerTarget, IBrowsable folderOfVersion, IVersionObject version, IVersionObject dependentVersion)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            if (folderOfVersion == null)
            {
                throw new ArgumentNullException("folderOfVersion");
            }

            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            if (dependentVersion == null)
            {
                throw new ArgumentNullException("dependentVersion");
            }

            // If they are the same version type then use the folder of version otherwise use the root folder of the dependent version
            IBrowsable retVal;
            // Versions of the same runtime type share the folder of the version; any other type
            // goes to the root folder chosen for that dependent version.
            if (version.GetType() == dependentVersion.GetType())
            {
                retVal = folderOfVersion;
            }
            else
            {
                retVal = DetermineRootFolderForVersion(controllerTarget, dependentVersion);
            }

            return retVal;
        }
        #endregion

        #region static members
        /// <summary>
        /// The only instance of this class.
        /// </summary>
        public static readonly IConsistencyCheckHelper Instance = new ConsistencyCheckHelper();
        #endregion
    }
}
