/*
 * Rebuilds the library type and released type version behind an existing instance from stored
 * instance information, or relinks an instance to a version that already exists.
 * RelinkReleasedInstanceWithLibraryTypeVersion drives the work. When no version is given, it
 * resolves the dependency versions, creates a type when needed, discards a clashing working
 * version, then creates and releases a new version and restores the type's write protection and
 * default version. When a version is given, it moves the callers of the version's old instance to
 * the instance and links the version to it. Failures are logged to the feedback context when one
 * is passed and reported by returning false. The helpers at the end get names from the name
 * service and apply them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.CommonServices.Library.Support.Type;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Library.Libraries;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using TechnicalServices.Referencing;
using TechnicalServices.Referencing.Reference;
using System.Linq;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public static partial class LibraryTypeHelper
    {
        /// <summary>
        /// Returns false at the first failed step: a missing dependency version, a write-protected
        /// type, or a clashing version that cannot be discarded. Returns true otherwise. Through
        /// the ref parameters the caller gets back the type and version created here. With a null
        /// instance nothing is created or linked. The method can still return true then, and a null
        /// typeObject stays null.
        /// </summary>
        private static bool RelinkReleasedInstanceWithLibraryTypeVersion(ICoreObject controllerTarget,
            ICoreObject instanceCoreObject, ref ITypeObject typeObject, ref IVersionObject versionObject,
            ILibraryBrowser libraryBrowser, LibraryTypeInformationContainer instanceInformation,
            string instanceDisplayName, DependencyInstantiationMode dependencyInstantiationMode,
            IFeedbackContext feedbackContext, IMessageCell parentMessageCell, IIecplFacade iecplFacade)
        {
            // Whether the instance exists decides all creation and linking below. Type and version
            // objects are built only from an existing instance core object.
            bool instanceCoreObjectAlreadyExists = instanceCoreObject != null;
            if (versionObject == null)
            {
                // get (existing) dependent version core objects
                IList<ICoreObject> dependentVersionCoreObjectsToLink;
                // Dependencies are resolved first, so a missing dependency version stops the
                // method before any type is created or any version is discarded.
                if (!RetrieveDependentLibraryTypeVersionsFromInstanceInformation(libraryBrowser, instanceInformation,
                    instanceDisplayName, feedbackContext, parentMessageCell,
                    out dependentVersionCoreObjectsToLink))
                {
                    return false;
                }

                // This records whether the type was made here, so that write protection from the
                // stored information is restored only on a type this call created and never added
                // to an existing one.
                bool createdLibraryTypeObject = false;
                if (typeObject == null)
                {
                    if (instanceCoreObjectAlreadyExists)
                    {
                        // create library type object
                        typeObject = CreateLibraryType(instanceCoreObject, instanceInformation);
                        createdLibraryTypeObject = true;
                    }
                }
                else
                {
                    // check whether there is already an existing library type version that has to be discarded before creating a new version
                    if (typeObject.IsWriteProtected())
                    {
                        if (feedbackContext != null)
                        {
                            MessageCellParameters messageCellParameters = new MessageCellParameters(null,
                                new object[] {instanceDisplayName, instanceInformation.TypeName, instanceInformation.TypeGuid});
                            feedbackContext.Log(s_FeedbackBlocklogicServiceID,
                                "BL_RELINKINSTANCE_TYPEISWRITEPROTECTED",
                                DisplayStrategy.statistic|DisplayStrategy.rich, messageCellParameters, null,
                                parentMessageCell);
                        }
                        return false;
                    }

                    IVersionObject existingVersionObject;
                    bool existingLibraryTypeVersionFound = false;
                    // The Guid constructor throws FormatException for a malformed VersionGuid
                    // string. A version already holding this GUID must be removed first, because
                    // the new version gets the same GUID.
                    existingLibraryTypeVersionFound = typeObject.TryGetVersionByGuid(new Guid(instanceInformation.VersionGuid), out existingVersionObject);
                    if (existingLibraryTypeVersionFound)
                    {
                        // TryDiscardLibraryTypeVersion succeeds only for a working version whose
                        // single instance sits on the same controller. With
                        // instanceCoreObjectAlreadyExists false it reports success without
                        // discarding anything.
                        if (
                            !TryDiscardLibraryTypeVersion(existingVersionObject, controllerTarget, 
                                dependencyInstantiationMode, instanceDisplayName, 
                                instanceInformation.TypeName, instanceInformation.VersionGuid, 
                                instanceInformation.DisplayVersion, instanceCoreObjectAlreadyExists,
                                feedbackContext, parentMessageCell, iecplFacade))
                        {
                            return false;
                        }
                    }
                }

                if (instanceCoreObjectAlreadyExists)
                {
                    // The new version is created, linked to the instance and its dependencies, and
                    // released inside CreateLibraryTypeVersion. typeObject is not null here,
                    // because it was either passed in or created above.
                    versionObject = CreateLibraryTypeVersion(instanceCoreObject, typeObject, instanceInformation,
                        dependencyInstantiationMode, dependentVersionCoreObjectsToLink);

                    // Restore write-protection of a newly created TypeObject
                    if (createdLibraryTypeObject && instanceInformation.TypeIsWriteProtected)
                    {
                        // Write protection is applied only after the new version exists. A
                        // write-protected type is refused earlier in this method, so applying it
                        // sooner would block the version added here.
                        typeObject.TryMakeWriteProtected();
                    }

                    // Restore version default state.
                    if (!string.IsNullOrEmpty(instanceInformation.DefaultVersionGuid))
                    {
                        foreach (
                            IVersionObject version in typeObject.GetVersions())
                        {
                            // The comparison is a string match against Guid.ToString(), which
                            // gives the lowercase form with hyphens. The first matching version
                            // becomes the default. When none matches, no default is set.
                            if (version.Guid.ToString() == instanceInformation.DefaultVersionGuid)
                            {
                                version.SetAsDefaultVersion();
                                break;
                            }
                        }
                    }
                    else if (typeObject.HasReleasedVersion())
                    {
                        // With no stored default, the highest version becomes the default, but
                        // only when the type has at least one released version.
                        IVersionObject highestVersion = typeObject.GetMaxVersion();
                        if (highestVersion != null)
                        {
                            highestVersion.SetAsDefaultVersion();
                        }
                    }
                }
            }
            else
            {
                // A version was passed in, so nothing is created. A null instance leaves the
                // method with true and no changes.
                if (instanceCoreObjectAlreadyExists)
                {
                    // Document instance objects get only the IsTypeOf link below. Caller
                    // relinking, interface model restoring and text access updates apply only to
                    // other instances.
                    if (!CheckIfCoreObjectIsDocumentInstanceObject(instanceCoreObject))
                    {
                        // First, relink all current users of the instance pointing at the target.
                        TryRelinkCallersOfInstanceOfVersionToTarget(versionObject, instanceCoreObject, iecplFacade, true);
                    }
                    // The link is added only after the old instance was relinked and deleted.
                    // TryRelinkCallersOfInstanceOfVersionToTarget uses SingleOrDefault on the
                    // version's instances in the controller, which would throw if the target were
                    // already linked as a second instance.
                    versionObject.CoreObject.AddLink(CoreObject.IsTypeOf, instanceCoreObject);
                    if (!CheckIfCoreObjectIsDocumentInstanceObject(instanceCoreObject))
                    {
                        // restore InterfaceModelLink of existing instance
                        InterfaceModelHelper.RelinkTypeLibRootToInstance(instanceCoreObject, versionObject.CoreObject);

                        IDisposable lockout = null;
                        // In InstanceTypeVersion mode, timestamp changes are locked out while the
                        // core text access rights are updated, so that update does not alter the
                        // instance's timestamps. The lockout is disposed afterwards.
                        if (dependencyInstantiationMode == DependencyInstantiationMode.InstanceTypeVersion)
                        {
                            var timeStamps = instanceCoreObject.GetIECPLObject().TimeStamps;
                            lockout = timeStamps.LockoutChanges();
                        }

                        // Casting through object lets the compiler accept a cast to an unrelated
                        // interface. It throws InvalidCastException at run time if the IECPL
                        // object does not implement IUpdateAllCoreTextsAccessRights.
                        IUpdateAllCoreTextsAccessRights coreTextUpdater =
                            (IUpdateAllCoreTextsAccessRights)(object)instanceCoreObject.GetIECPLObject();
                        coreTextUpdater.UpdateAllCoreTextAccessRights();

                        if (lockout != null)
                        {
                            lockout.Dispose();
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Turns each dependency's version GUID into that version's core object through the library
        /// browser. A null DependencyInformation gives an empty list and true. At the first GUID
        /// not found, the method logs, returns false and leaves a partly filled list. Guid.Parse
        /// throws on a malformed GUID string.
        /// </summary>
        private static bool RetrieveDependentLibraryTypeVersionsFromInstanceInformation(
            ILibraryBrowser libraryBrowser, LibraryTypeInformationContainer instanceInformation, 
            string instanceDisplayName, IFeedbackContext feedbackContext, IMessageCell parentMessageCell,
            out IList<ICoreObject> dependentVersionCoreObjectsToLink)
        {
            dependentVersionCoreObjectsToLink = new List<ICoreObject>();
            if (instanceInformation.DependencyInformation != null)
            {
                foreach (KeyValuePair<string, IDependencyInformationContainer> dependency in instanceInformation.DependencyInformation)
                {
                    IDependencyInformationContainer dependencyValue = dependency.Value;
                    IVersionObject dependantVersionObject;
                    if (libraryBrowser.TryGetVersionByGuid(Guid.Parse(dependencyValue.DependencyVersionGuid), out dependantVersionObject))
                    {
                        // Two dependencies that name the same version give only one entry, so
                        // CreateLibraryTypeVersion adds each dependency link once.
                        if (!dependentVersionCoreObjectsToLink.Contains(dependantVersionObject.CoreObject))
                        {
                            dependentVersionCoreObjectsToLink.Add(dependantVersionObject.CoreObject);
                        }
                    }
                    else
                    {
                        if (feedbackContext != null)
                        {
                            MessageCellParameters messageCellParameters = new MessageCellParameters(null,
                                new object[] { instanceDisplayName, instanceInformation.VersionGuid, dependencyValue.DependencyVersionGuid });
                            feedbackContext.Log(s_FeedbackBlocklogicServiceID,
                                "BL_RELINKINSTANCE_NEEDEDVERSIONNOTFOUND",
                                DisplayStrategy.statistic|DisplayStrategy.rich, messageCellParameters, null,
                                parentMessageCell);
                        }
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the type core object in a library folder, with the stored name and optional
        /// author set through the create initializer. It then overwrites the type GUID with the
        /// stored one and sets the comment when both text and culture are stored.
        /// </summary>
        private static ITypeObject CreateLibraryType(ICoreObject instanceCoreObject, LibraryTypeInformationContainer instanceInformation)
        {
            ITypeObject typeObject;
            ICoreObject projLib = GetProjectLibraryFromCoreObject(instanceCoreObject);
            ICoreObject libraryTypeSystemFolder = GetLibraryTypeSystemFolderFromLibrary(projLib);

            // The name is always set. The author is added only when stored. The attribute
            // dictionary is then nested under typeof(ICoreAttributes) as the creation initializer.
            IDictionary createParamDictionary = new HybridDictionary {{s_NameAttributeName, instanceInformation.TypeName}};
            if (instanceInformation.TypeAuthor != null)
            {
                createParamDictionary.Add(s_AuthorAttributeName, instanceInformation.TypeAuthor);
            }

            IDictionary initializerDictionary = new HybridDictionary {{typeof(ICoreAttributes), createParamDictionary}};
            ICreateParams createParams = new CreateParams() { Initializer = initializerDictionary };

            ICoreObject targetFolderForTypeObject = null;
            // The previous folder is looked up first by type name, then by type name followed
            // directly by the type GUID string. For example, a name Motor and a GUID string g give
            // the key Motorg.
            if (FolderStructureExchange != null)
            {
                targetFolderForTypeObject = FolderStructureExchange.GetFolderCoreObjectFromProjLib(instanceInformation.TypeName);
                if (targetFolderForTypeObject == null)
                {
                    //try GUID based
                    targetFolderForTypeObject = FolderStructureExchange.GetFolderCoreObjectFromProjLib(instanceInformation.TypeName + instanceInformation.TypeGuid);
                }
            }
            // use default folder for type objects if the old target folder could not be found
            if (targetFolderForTypeObject == null)
            {
                targetFolderForTypeObject = libraryTypeSystemFolder;
            }
            ICoreObject coreObject;
            // The kind of type follows the instance: code block instances get a code block type,
            // document handle instances get a document handle type, and any other instance gets a
            // user type.
            if (instanceCoreObject.IsTypeOf(CodeBlockData.FullName))
            {
                coreObject = CodeBlockDataByCopyTypeObject.CreateInstance(targetFolderForTypeObject.Context, targetFolderForTypeObject,
                    createParams);
            }
            else if (instanceCoreObject.IsTypeOf(DocumentHandleData.FullName))
            {
                coreObject = DocumentHandleDataByCopyTypeObject.CreateInstance(targetFolderForTypeObject.Context, targetFolderForTypeObject,
                    createParams);
            }
            else
            {
                coreObject = UserTypeDataByCopyTypeObject.CreateInstance(targetFolderForTypeObject.Context, targetFolderForTypeObject,
                    createParams);
            }
            typeObject = coreObject.GetTypeObjectFromTypeCoreObject();
            ITypeInfo typeInfo = coreObject.GetAttributeSet<ITypeInfo>();
            // The stored GUID replaces the one given at creation, so the rebuilt type keeps the
            // identity held in the instance information. A malformed TypeGuid throws
            // FormatException.
            typeInfo.TypeGuid = new Guid(instanceInformation.TypeGuid);

            //if additional datas are present then set the comment
            if (instanceInformation.TypeComment != null && instanceInformation.TypeEditingCulture != null)
            {
                SetComment(coreObject, instanceInformation.TypeComment, instanceInformation.TypeEditingCulture);
            }
            return typeObject;
        }

        /// <summary>
        /// In the document environment the project library is taken as the grandparent of the
        /// object, following the hierarchy named in the comment below. In any other environment it
        /// is the root object of the library context.
        /// </summary>
        private static ICoreObject GetProjectLibraryFromCoreObject(ICoreObject coreObject)
        {
            IWorkingContext workContext = coreObject.GetWorkingContext();
            ICoreObject parent;

            // typical core hierarchy: projLib - Blocks - DBX
            if (workContext.WorkingContextEnvironment == WorkingContextEnvironment.DocumentEnvironment)
            {
                parent = coreObject.GetParent().GetParent();
            }
            else
            {
                parent = workContext.GetCorePersistence().LibraryContext.EnvironmentRootObject;
            }
            return parent;
        }

        /// <summary>
        /// Builds the version with the stored number and GUID, optional author and comment. It sets
        /// the original-library text and links the instance and the dependencies. It releases the
        /// version, then restores finalization time, reference name and client-specific part names.
        /// The type object must be an IECPLByCopyTypeLogicObject, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private static IVersionObject CreateLibraryTypeVersion(ICoreObject instanceCoreObject, ITypeObject typeObject,
            LibraryTypeInformationContainer instanceInformation, DependencyInstantiationMode dependencyInstantiationMode,
            IList<ICoreObject> dependentVersionCoreObjectsToLink)
        {
            IVersionObject versionObject;
            ITypeSupportProvider typeSupportProvider = ((IECPLByCopyTypeLogicObject)typeObject).GetIecplTypeSupportProvider();
            // The version number comes from the stored major, minor and subminor parts. The
            // version creator of the type's support provider makes the core object.
            ICoreObject versionCoreObject =
                CreateLibraryTypeVersionCoreObject(typeObject, (ILibraryTypeVersionCreator)typeSupportProvider.GetVersionCreator(), new LibraryVersion(instanceInformation.MajorVersion, instanceInformation.MinorVersion, instanceInformation.SubminorVersion));
            versionObject = versionCoreObject.GetByCopyVersionObjectFromVersionCoreObject();
            IVersionInfo versionInfo = versionCoreObject.GetAttributeSet<IVersionInfo>();
            // As with the type, the stored version GUID replaces the generated one, so later
            // lookups by GUID find this version.
            versionInfo.VersionGuid = new Guid(instanceInformation.VersionGuid);

            if (instanceInformation.VersionAuthor != null)
            {
                versionCoreObject.GetAdapter("Siemens.Automation.ObjectFrame.ICoreAttributes.Author").PropertyValue = instanceInformation.VersionAuthor;
            }
            // The original-library attribute receives a resource text looked up against this
            // class, not the name of a library.
            MultiLanguageString multiLanguageString = new MultiLanguageString("LibraryTypes_CreatedByUpload", typeof(LibraryTypeHelper));

            ICoreLibObjectAttributes origLibAttr = versionCoreObject.GetAttributeSet<ICoreLibObjectAttributes>();
            origLibAttr.OriginalLibrary = multiLanguageString.ToString();

            //if additional datas are present then set the comment
            if (instanceInformation.VersionComment != null && instanceInformation.VersionEditingCulture != null)
            {
                SetComment(versionCoreObject, instanceInformation.VersionComment, instanceInformation.VersionEditingCulture);
            }

            // The instance link and the dependency links are set before Release, so the version is
            // released with its instance and dependencies already attached.
            versionCoreObject.AddLink(CoreObject.IsTypeOf, instanceCoreObject);

            foreach (ICoreObject dependantVersionCoreObject in dependentVersionCoreObjectsToLink)
            {
                LibraryDependencyHelper.AddDependency(versionCoreObject, dependantVersionCoreObject);
            }

            // The expando attributes are fetched once here and used at the end to move values
            // stored under client-specific part names.
            IGenericAttributeSet expandoAttributes =
                (IGenericAttributeSet) versionCoreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));

            // The requested dependency mode is in force only for the Release call.
            ByCopyIECPLVersionLogicObject versionObjectImpl = (ByCopyIECPLVersionLogicObject) versionObject;
            versionObjectImpl.DependencyInstantiationMode = dependencyInstantiationMode;
            versionObject.Release();
            // reset the dependency mode to SystemDefault after the release
            versionObjectImpl.DependencyInstantiationMode = DependencyInstantiationMode.SystemDefault;

            if (instanceInformation.VersionLastChange.HasValue)
            {
                // The finalization time is assigned after Release, so the stored last-change time
                // is the value left on the released version.
                versionCoreObject.GetAttr<IVersionInfo>().FinalizationTime = instanceInformation.VersionLastChange.Value;
            }

            // The role is read from the current name of the visible part and kept as a suffix
            // after a double-quote character. For example, with role R a reference name Pump
            // becomes Pump"R, while Pump"R is used as it stands.
            if (!string.IsNullOrEmpty(instanceInformation.ReferenceName))
            {
                ICoreObject viewedVersionCoreObject = versionCoreObject.GetMainVisiblePartOfVersionCoreObject();
                string name = instanceInformation.ReferenceName;
                string viewedVersionCoreObjectName = viewedVersionCoreObject.GetName();
                var role = string.Empty;
                LibraryDependencyHelper.TryGetRole(viewedVersionCoreObjectName, out role);
                if (!name.EndsWith("\"" + role))
                {
                    var usedName = name + "\"" + role;
                    viewedVersionCoreObject.SetName(usedName);
                }
                else
                {
                    viewedVersionCoreObject.SetName(name);
                }
            }

            // Each key is a client GUID string, and Guid throws FormatException on a malformed
            // key. For every client whose visible part is found, the expando value stored under
            // the part's old name is moved to its new name. Clients whose part is not found are
            // skipped.
            if (instanceInformation.AdditionalPartsData != null)
            {
                foreach (var kvp in instanceInformation.AdditionalPartsData)
                {
                    Guid clientGuid = new Guid(kvp.Key);
                    string referenceName = kvp.Value.ReferenceName;
                    string role;
                    LibraryDependencyHelper.TryGetRole(referenceName, out role);
                    ICoreObject clientSpecificVisiblePartOfVersionCoreObject = versionCoreObject.GetClientSpecificVisiblePartOfVersionCoreObject(clientGuid, role);
                    if (clientSpecificVisiblePartOfVersionCoreObject != null)
                    {
                        string clientSpecificName = clientSpecificVisiblePartOfVersionCoreObject.GetName();
                        //get the stored value and clear it
                        var coa = (string) expandoAttributes.GetAttribute(clientSpecificName);
                        //delete the stored value and rename the client specific core object
                        expandoAttributes.SetAttribute(clientSpecificName, null);
                        clientSpecificVisiblePartOfVersionCoreObject.SetName(kvp.Value.ReferenceName);
                        // The name is read back after SetName instead of taking the reference name
                        // directly, so the value is stored under the name the object really has.
                        clientSpecificName = clientSpecificVisiblePartOfVersionCoreObject.GetName();
                        //set the stored value under the new name
                        expandoAttributes.SetAttribute(clientSpecificName, coa);
                    }
                }
            }
            return versionObject;
        }

        /// <summary>
        /// Writes the comment text for the given culture into the object's comment attribute and
        /// writes the attribute back through the Comment property. The culture is activated on the
        /// object's culture manager and is left active. new CultureInfo throws
        /// CultureNotFoundException for an unknown culture name.
        /// </summary>
        private static void SetComment(ICoreObject libraryElement, string commentText, string cultureText)
        {
            ICultureManager cultureManager = libraryElement.GetCultureManager();
            CultureInfo culture = new CultureInfo(cultureText);
            cultureManager.ActivateCulture(culture);
            ICoreAttributes coreAttributes = libraryElement.GetCoreAttributes();
            CoreTextAttribute commentAttribute = coreAttributes.Comment;
            ICoreObject category = libraryElement.Context.GetOrCreateCategory(false, null);
            commentAttribute.UseCategory(category);
            commentAttribute[culture] = commentText;
            coreAttributes.Comment = commentAttribute;
        }

        /// <summary>
        /// Returns the core object of the version the creator made, or null when the creator
        /// returns no version.
        /// </summary>
        private static ICoreObject CreateLibraryTypeVersionCoreObject(ITypeObject typeObject, 
            ILibraryTypeVersionCreator versionCreator, LibraryVersion versionNumber)
        {
            ICoreObject versionCoreObject = null;
            IVersionObject newVersion = versionCreator.CreateVersionCoreObject(typeObject, versionNumber);
            if (newVersion != null)
            {
                versionCoreObject = newVersion.CoreObject;
            }
            return versionCoreObject;
        }

        /// <summary>
        /// Only a working version can be discarded, and only when its single project instance
        /// belongs to controllerTarget. In that case it returns true and discards only when
        /// doRelink is set. A working version on another controller, or a version that is not in
        /// work, is logged and gives false. Single throws if the working version does not have
        /// exactly one project instance.
        /// </summary>
        private static bool TryDiscardLibraryTypeVersion(IVersionObject versionToDiscard, ICoreObject controllerTarget,
            DependencyInstantiationMode dependencyInstantiationMode, string instanceDisplayName, string typeNameOfVersion,
            string versionGuidOfVersion, string displayVersionOfVersion, bool doRelink,
            IFeedbackContext feedbackContext, IMessageCell parentMessageCell, IIecplFacade iecplFacade)
        {
            bool versionDiscarded = false;
            if (versionToDiscard.IsInWork())
            {
                // version is working version of a TypeObject
                IInstanceObject instance = versionToDiscard.GetInstancesInProject().Single();
                // == on interface types compares references, so the two controllers must be the
                // same object.
                ICoreObject controllerTargetOfVersion = iecplFacade.GetControllerTarget(instance.CoreObject);
                if (controllerTargetOfVersion == controllerTarget)
                {
                    // version to discard matches the instance to get imported
                    if (doRelink)
                    {
                        DiscardLibraryTypeVersionBeforeRelinkInstance(versionToDiscard, dependencyInstantiationMode);
                    }
                    versionDiscarded = true;
                }
                else
                {
                    if (feedbackContext != null)
                    {
                        string controllerTargetName = controllerTargetOfVersion.GetName();
                        MessageCellParameters messageCellParameters = new MessageCellParameters(null,
                            new object[]
                            {
                                instanceDisplayName, typeNameOfVersion, versionGuidOfVersion,
                                displayVersionOfVersion, controllerTargetName
                            });
                        feedbackContext.Log(s_FeedbackBlocklogicServiceID,
                            "BL_RELINKINSTANCE_VERSIONISINTESTONANOTHERPLC",
                            DisplayStrategy.statistic|DisplayStrategy.rich, messageCellParameters, null,
                            parentMessageCell);
                    }
                }
            }
            else 
            {
                if (feedbackContext != null)
                {
                    // The message carries the GUID actually held by the clashing version, next to
                    // the requested one.
                    IVersionInfo versionInfoOfVersion =
                        versionToDiscard.CoreObject.GetAttributeSet<IVersionInfo>();
                    string guidOfVersion = versionInfoOfVersion.VersionGuid.ToString();
                    MessageCellParameters messageCellParameters = new MessageCellParameters(null,
                        new object[]
                        {
                            instanceDisplayName, typeNameOfVersion, versionGuidOfVersion,
                            displayVersionOfVersion, guidOfVersion
                        });
                    // local revision (Released) or version GUID available in the other project exist already
                    feedbackContext.Log(s_FeedbackBlocklogicServiceID, "BL_RELINKINSTANCE_VERSIONNUMBERISBUSY",
                            DisplayStrategy.statistic | DisplayStrategy.rich, messageCellParameters, null,
                            parentMessageCell);
                }
            }
            return versionDiscarded;
        }

        ///<summary>
        /// Function to change all the current usages of a certain instance version to
        /// a target block given.
        ///</summary>
        private static void TryRelinkCallersOfInstanceOfVersionToTarget(IVersionObject versionObject,
            ICoreObject targetCoreObject, IIecplFacade iecplFacade, bool deleteOldInstance = false)
        {
            // Moves the type operands, related data blocks and related tags from the version's one
            // instance in the target's controller to the target. It can then delete that instance.
            // With no such instance, nothing happens. More than one makes SingleOrDefault throw
            // InvalidOperationException.
            ICoreObject controller = iecplFacade.GetControllerTarget(targetCoreObject);

            // Get the instance that is refering to the new version.
            // Only one instance will refer in Blocklogic, since the typeversion is part of the block.
            // there cannot be further instances created.
            IInstanceObject instanceOfNewVersion =
                versionObject.GetInstancesInside((IBrowsable)controller).SingleOrDefault();
            if (instanceOfNewVersion != null)
            {
                RelinkTypeOperandsFromSourceToTarget(instanceOfNewVersion.CoreObject, targetCoreObject, false);

                // The collections of related data blocks and tags are disposed once relinking is
                // done.
                using (ICoreObjectCollection relatedDBs = GetRelatedDBs(instanceOfNewVersion.CoreObject))
                {
                    RelinkDataBlocksFromSourceToTarget(relatedDBs,
                        instanceOfNewVersion.CoreObject, targetCoreObject);
                }

                using (ICoreObjectCollection relatedTags = GetRelatedTags(instanceOfNewVersion.CoreObject))
                {
                    RelinkTagsFromSourceToTarget(relatedTags,
                        instanceOfNewVersion.CoreObject, targetCoreObject);
                }

                if (deleteOldInstance)
                {
                    // The old instance is deleted only after all references to it have been moved
                    // to the target.
                    instanceOfNewVersion.CoreObject.Delete();
                }
            }
        }

        /// <summary>
        /// Renames only when the current name differs, through the name service with
        /// TRefBehaviour.Rename and without reusing the existing value.
        /// </summary>
        private static void SetLibraryTypeName(ITypeObject typeObject, LibraryTypeInformationContainer instanceInformation)
        {
            if (typeObject.CoreObject.GetName() != instanceInformation.TypeName)
            {
                string usableLibraryTypeName = GetUniqueName(typeObject.CoreObject, instanceInformation.TypeName, false, TRefBehaviour.Rename);
                typeObject.CoreObject.SetName(usableLibraryTypeName);
            }
        }

        /// <summary>
        /// A unique value of the object's name as the name service suggests it; null where the service can't give one.
        /// </summary>
        internal static string GetUniqueName(ICoreObject coreObject, string suggestedName, bool reuseExistingValue, TRefBehaviour trefBehaviour)
        {
            return coreObject.TryGetUniqueName(suggestedName, reuseExistingValue, trefBehaviour, out string uniqueName) ? uniqueName : null;
        }

        /// <summary>
        /// Sets the instance's main object to a unique name (see SetCoreObjectUniqueName).
        /// </summary>
        internal static string SetInstanceUniqueName(IInstanceObject instance, string suggestedEntityName, string suggestedNamespaceName, TRefBehaviour trefBehaviour, IBatchLogger logger)
        {
            // The existing name is never reused for instances, because false is passed for
            // reuseExistingValue.
            return SetCoreObjectUniqueName(instance.CoreObject, suggestedEntityName, suggestedNamespaceName, false, trefBehaviour, logger);
        }

        /// <summary>
        /// Makes the suggested name unique through the name service and sets it; where the object has a namespace
        /// entity, name and namespace are set together. Returns the name set, null where the service gave none.
        /// </summary>
        internal static string SetCoreObjectUniqueName(ICoreObject coreObject, string suggestedEntityName, string suggestedNamespaceName, bool reuseExistingValue, TRefBehaviour trefBehaviour, IBatchLogger logger)
        {
            string uniqueName = GetUniqueName(coreObject, suggestedEntityName, reuseExistingValue, trefBehaviour);
            if (uniqueName == null)
            {
                return null;
            }
            // An object without an IECPL object, or without a namespace entity service, gets a
            // plain SetName. A null namespace is passed on as an empty string.
            INamespaceEntity namespaceEntity = coreObject.GetIECPLObject()?.GetService<INamespaceEntity>();
            if (namespaceEntity != null)
            {
                namespaceEntity.SetFullyQualifiedName(uniqueName, suggestedNamespaceName ?? string.Empty);
            }
            else
            {
                coreObject.SetName(uniqueName);
            }
            return uniqueName;
        }

        /// <summary>
        /// The stored namespace is written through the property adapter named TypeInfo.Namespace.
        /// Unlike the type name, it is not checked for uniqueness.
        /// </summary>
        private static void SetLibraryTypeNamespace(ITypeObject typeObject, LibraryTypeInformationContainer instanceInformation)
        {
            IPropertyContainerExtender extender = typeObject.CoreObject.GetService<IPropertyContainerExtender>();
            IPropertyAdapter adapter = extender["TypeInfo.Namespace"];
            adapter.SetValueWithoutCommand(instanceInformation.TypeNamespace);
        }

        /// <summary>
        /// Resolves the version object service of the core object and returns the namespace of its
        /// type, or null when the version has no type.
        /// </summary>
        private static string GetTypeNamespace(ICoreObject libraryTypeVersionCoreObject)
        {
            ITypeObject typeObject = Siemens.Automation.Basics.ServiceProviderHelper.AccessService<IVersionObject>(libraryTypeVersionCoreObject).GetTypeObject();
            if (typeObject == null)
            {
                return null;
            }
            return typeObject.Namespace;
        }
    }
}
