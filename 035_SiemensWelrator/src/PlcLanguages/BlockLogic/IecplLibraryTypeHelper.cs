using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Static helper class which provides several services regarding library data types
    /// </summary>
    [PublicUse]
    public static class IecplLibraryTypeHelper
    {
        // Constants
        /// <summary>
        /// ExpandoAttribute name.
        /// </summary>
        public const string s_MakeCopyOfReleasedInstanceExpandoAttributeName = "MakeCopyOfReleasedInstance";

        #region Type names and properties

        /// <summary>
        /// The type name for IecplLibType.
        /// </summary>
        public const string s_IecplLibTypeMainPart = "IecplLibTypeMainPart";

        /// <summary>
        /// The full name for tag IecplLibTypeDependencies.
        /// </summary>
        public const string s_IecplLibTypeDependenciesTagName = "IecplLibTypeDependencies";

        /// <summary>Separator character separating cryptic name from the visible part.</summary>
        public const char s_VisiblePartSeparator = '\"';

        // for IecplLibType case
        /// <summary>
        /// Role index value for IecplLibType names.
        /// </summary>
        public const byte s_RoleIndex = 1;

        /// <summary>
        /// Cryptic name index value for IecplLibType names.
        /// </summary>
        public const byte s_CrypticNameIndex = 0;

        #endregion

        #region customer type name and properties

        /// <summary>
        /// The name of the type part that contains the customer type names.
        /// </summary>
        public const string s_CustomerTypePartName = "CustomerTypePartName";

        #endregion

        #region Enabled core object type

        /// <summary>
        /// Is the type version or type object of a IECPLByCopy library type.
        /// </summary>
        /// <param name="coreObject">The core object to be checked.</param>
        /// <returns>True, if the object is a type or type version.</returns>
        public static bool EnabledTypeOrVersionCoreObjectType(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            return EnabledTypeCoreObjectType(coreObject) || EnabledVersionCoreObjectType(coreObject);
        }

        /// <summary>
        /// Is the object a type of a IECPLByCopy library type object.
        /// </summary>
        /// <param name="coreObject">The core object to be checked.</param>
        /// <returns>True, if the object is a type object.</returns>
        public static bool EnabledTypeCoreObjectType(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Only the IECPLByCopy and DocumentHandleDataByCopy type objects count as types here.
            return coreObject.IsTypeOf(IECPLByCopyTypeObject.FullName) || coreObject.IsTypeOf(DocumentHandleDataByCopyTypeObject.FullName);
        }

        /// <summary>
        /// Is the object a version of a IECPLByCopy library type object.
        /// </summary>
        /// <param name="coreObject">The core object to be checked.</param>
        /// <returns>True, if the object is a version object.</returns>
        public static bool EnabledVersionCoreObjectType(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // These three by-copy version kinds are the only ones accepted as versions throughout
            // this helper.
            return coreObject.IsTypeOf(CodeBlockDataByCopyVersionObject.FullName)
                   || coreObject.IsTypeOf(UserTypeDataByCopyVersionObject.FullName)
                   || coreObject.IsTypeOf(DocumentDataByCopyVersionObject.FullName);
        }

        #endregion

        #region Special logic objects access

        /// <summary>
        /// Get the IByCopyInstanceObject logic object for an instance core object.
        /// </summary>
        /// <param name="instanceCoreObject">The instance core object, from which the logic object shall be returned</param>
        /// <returns>The IByCopyInstanceObject logic object is returned for an instance core object</returns>
        public static IByCopyInstanceObject GetByCopyInstanceObjectFromInstanceCoreObject(this ICoreObject instanceCoreObject)
        {
            if (instanceCoreObject == null)
            {
                throw new ArgumentNullException("instanceCoreObject");
            }

            return instanceCoreObject.AccessService<IByCopyInstanceObject>();
        }

        /// <summary>
        /// This method determines the logic object TypeObject on a type core object.
        /// </summary>
        /// <param name="typeCoreObject">The type core object from which the logic object ByCopyTypeObject shall be determined</param>
        /// <returns>The logic object TypeObject determined from the type core object</returns>
        public static ITypeObject GetTypeObjectFromTypeCoreObject(this ICoreObject typeCoreObject)
        {
            if (typeCoreObject == null)
            {
                throw new ArgumentNullException("typeCoreObject");
            }

            return typeCoreObject.AccessService<ITypeObject>();
        }

        /// <summary>
        /// This method determines the logic object ByCopyVersionObject on a version core object.
        /// </summary>
        /// <param name="versionCoreObject">The version core object from which the logic object ByCopyVersionObject shall be determined</param>
        /// <returns>The logic object ByCopyVersionObject determined from the version core object</returns>
        public static IByCopyVersionObject GetByCopyVersionObjectFromVersionCoreObject(this ICoreObject versionCoreObject)
        {
            if (versionCoreObject == null)
            {
                throw new ArgumentNullException("versionCoreObject");
            }

            return versionCoreObject.AccessService<IByCopyVersionObject>();
        }

        #endregion

        #region Helper method for main routine interface

        /// <summary>
        /// For a given library object version (type version or visible part) this method returns the visible part.
        /// </summary>
        /// <param name="coreObjectInLibrary">Object in library (core object), could be version object or type object</param>
        /// <param name="considerVersionInTest">flag describing whether the logic object of version in test or released shall be returned</param>
        /// <returns>The version object determined from the type object, null if not determinable</returns>
        public static IVersionObject GetVersionObjectForCoreObjectInLibrary(ICoreObject coreObjectInLibrary,
                                                                                   bool considerVersionInTest = false)
        {
            if (coreObjectInLibrary == null)
            {
                throw new ArgumentNullException("coreObjectInLibrary");
            }

            if (!EnabledTypeOrVersionCoreObjectType(coreObjectInLibrary))
            {
                throw new ArgumentException("coreObjectInLibrary should have the type IECPLByCopyTypeObject, CodeBlockDataByCopyVersionObject," +
                                            " UserTypeDataByCopyVersionObject or DocumentDataByCopyVersionObject");
            }

            IVersionObject config = null;

            ITypeObject typeObject = coreObjectInLibrary.AccessService<ITypeObject>();

            // With no type logic object, the input is a version object and is used directly. It is
            // dropped if it is in work, unless versions in test were requested.
            if (typeObject == null)
            {
                config = coreObjectInLibrary.AccessService<IVersionObject>();

                if (!considerVersionInTest && config.IsInWork())
                {
                    config = null;
                }
            }
            else if (considerVersionInTest)
            {
                config = typeObject.GetMaxVersion();
            }
            else
            {
                // The default version is preferred. If there is none, the highest version that is
                // not in work is used. config can still be null when neither exists.
                if (!typeObject.TryGetDefaultVersion(out config))
                {
                    typeObject.TryGetMaxVersionNotInWork(ref config);
                }
            }

            return config;
        }

        /// <summary>
        /// For a given visible part, return the version object the visible part belongs to.
        /// </summary>
        /// <param name="versionObject">version object</param>
        /// <returns>The version object determined from the type object, null if not determinable</returns>
        public static ICoreObject GetVisiblePartFromVersionObject(this ILogicObject versionObject)
        {
            // precondition
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            return GetVisiblePartFromVersionCoreObject(versionObject.CoreObject);
        }

        /// <summary>
        /// For a given visible part, return the version object core the visible part belongs to.
        /// </summary>
        /// <param name="versionCoreObject">version object core to from which linked visible part is returned</param>
        /// <returns>The core of the user type visible part</returns>
        public static ICoreObject GetVisiblePartFromVersionCoreObject(ICoreObject versionCoreObject)
        {
            // precondition
            if (versionCoreObject == null)
            {
                throw new ArgumentNullException("versionCoreObject");
            }

            // get the visible part from version through relationship
            ICoreObject visiblePart = null;

            using (ICoreObjectCollection visibleParts = versionCoreObject.GetLinkedObjects(CoreLibraryObject.VisibleParts,
                                                                               GetLinkedObjectsFlags.CheckObjectSpecific))
            {
                // This takes the first linked visible part, in link order, without looking at its
                // role. Use GetMainVisiblePartOfVersionCoreObject when the main part is needed. It
                // returns null when there are no visible parts.
                if (visibleParts.Count > 0)
                {
                    visiblePart = visibleParts[0];
                }
            }

            return visiblePart;
        }

        /// <summary>
        /// This method determines the visible version part of a type(version) object.
        /// </summary>
        /// <param name="coreObjectInLibrary">user type</param>
        /// <param name="considerVersionInTest">flag describing whether the logic object of version in test or released shall be returned</param>
        /// <returns>The version object determined from the type object, null if not determinable</returns>
        public static ICoreObject GetVisiblePartFromCoreObjectInLibrary(ICoreObject coreObjectInLibrary,
                                                                               bool considerVersionInTest = false)
        {
            // precondition
            if (coreObjectInLibrary == null)
            {
                throw new ArgumentNullException("coreObjectInLibrary");
            }

            if (!EnabledTypeOrVersionCoreObjectType(coreObjectInLibrary))
            {
                throw new ArgumentException("coreObjectInLibrary should have the type IECPLByCopyTypeObject, CodeBlockDataByCopyVersionObject" +
                                            " or UserTypeDataByCopyVersionObject");
            }

            ICoreObject visiblePart = null;

            // This returns null when no suitable version exists, for example when the input is a
            // version in work and considerVersionInTest is false.
            IVersionObject config = GetVersionObjectForCoreObjectInLibrary(coreObjectInLibrary, considerVersionInTest);

            if (config != null)
            {
                visiblePart = GetVisiblePartFromVersionObject(config);
            }

            return visiblePart;
        }

        /// <summary>
        /// Return the visible parts of a version object.
        /// </summary>
        /// <param name="versionObject">version object</param>
        /// <returns>All visible parts that belongs to the version object</returns>
        public static IList<ICoreObject> GetVisiblePartsOfVersionObject(ILogicObject versionObject)
        {
            // precondition
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            return GetVisiblePartsOfVersionCoreObject(versionObject.CoreObject);
        }

        /// <summary>
        /// Return the visible parts of a version object core.
        /// </summary>
        /// <param name="versionCoreObject">version object core to from which linked visible parts are returned</param>
        /// <returns>All visible parts that belongs to the version object</returns>
        public static IList<ICoreObject> GetVisiblePartsOfVersionCoreObject(ICoreObject versionCoreObject)
        {
            // precondition
            if (versionCoreObject == null)
            {
                throw new ArgumentNullException("versionCoreObject");
            }

            // get the visible parts from version through relationship
            using (ICoreObjectCollection list = versionCoreObject.GetLinkedObjects(CoreLibraryObject.VisibleParts,
                                                                                GetLinkedObjectsFlags.CheckObjectSpecific))
            {
                // The links are copied into an array before the collection is disposed at the end
                // of the using block.
                return list.ToArray();
            }
        }

        /// <summary>
        /// Return the main visible part of a version object.
        /// </summary>
        /// <param name="versionObject">version object</param>
        /// <returns>main visible parts of the version object</returns>
        public static ICoreObject GetMainVisiblePartOfVersionObject(this ILogicObject versionObject)
        {
            // precondition
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            return GetMainVisiblePartOfVersionCoreObject(versionObject.CoreObject);
        }

        /// <summary>
        /// Return the main visible part of a version core object.
        /// </summary>
        /// <param name="versionCoreObject">version object core to from which main visible part is returned</param>
        /// <returns>main visible parts of the version object</returns>
        public static ICoreObject GetMainVisiblePartOfVersionCoreObject(this ICoreObject versionCoreObject)
        {
            // precondition
            if (versionCoreObject == null)
            {
                throw new ArgumentNullException("versionCoreObject");
            }

            ICoreObject mainTypePart = null;
            // mainTypePartName is read here but is not used when choosing the part below.
            IGenericAttributeSet coreExpandoAttributeSet =
                (IGenericAttributeSet)versionCoreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));
            string mainTypePartName = coreExpandoAttributeSet.GetAttribute(IecplLibraryTypeHelper.s_IecplLibTypeMainPart) as string;

            // get the visible parts from version through relationship
            using (ICoreObjectCollection list = versionCoreObject.GetLinkedObjects(CoreLibraryObject.VisibleParts,
                                                                                GetLinkedObjectsFlags.CheckObjectSpecific))
            {
                foreach (ICoreObject coreObject in list)
                {
                    IGenericAttributeSet coreAttributeSet = (IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreAttributes));

                    string name = coreAttributeSet.GetAttribute("Name") as string;

                    // just get type with Role = 0
                    string role;
                    // The return value is ignored. A name without a role leaves role null or
                    // empty, and such a part counts as a main part.
                    LibraryDependencyHelper.TryGetRole(name, out role);

                    // A part counts as main when its role is empty or "0". The first such part in
                    // link order wins, and null is returned if none matches.
                    if (!string.IsNullOrEmpty(role) && role != 0.ToString())
                    {
                        continue;
                    }

                    mainTypePart = coreObject;
                    break;
                }
            }

            return mainTypePart;
        }

        /// <summary>
        /// Return the client specific visible part of a version object.
        /// </summary>
        /// <param name="versionObject">version object</param>
        /// <param name="clientId">guid which identifies the client context</param>
        /// <param name="clientRole">role of the client within the visible parts list</param>
        /// <returns>client specific visible parts of the version object</returns>
        public static ICoreObject GetClientSpecificVisiblePartOfVersionObject(this ILogicObject versionObject,
                                                                                     Guid clientId,
                                                                                     string clientRole)
        {
            // precondition
            if (versionObject == null)
            {
                throw new ArgumentNullException("versionObject");
            }

            return GetClientSpecificVisiblePartOfVersionCoreObject(versionObject.CoreObject, clientId, clientRole);
        }

        /// <summary>
        /// Return the client specific visible part of a version core object.
        /// </summary>
        /// <param name="versionCoreObject">version object core to from which client specific visible part is returned</param>
        /// <param name="clientId">guid which identifies the client context</param>
        /// <param name="clientRole">role of the client within the visible parts list</param>
        /// <returns>client specific visible parts of the version object</returns>
        public static ICoreObject GetClientSpecificVisiblePartOfVersionCoreObject(this ICoreObject versionCoreObject,
                                                                                         Guid clientId,
                                                                                         string clientRole)
        {
            // precondition
            if (versionCoreObject == null)
            {
                throw new ArgumentNullException("versionCoreObject");
            }

            ICoreObject mainTypePart = null;

            // get the visible parts from version through relationship
            using (ICoreObjectCollection list = versionCoreObject.GetLinkedObjects(CoreLibraryObject.VisibleParts,
                                                                                GetLinkedObjectsFlags.CheckObjectSpecific))
            {
                foreach (ICoreObject coreObject in list)
                {
                    IGenericAttributeSet coreAttributeSet = (IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreAttributes));

                    string name = coreAttributeSet.GetAttribute("Name") as string;

                    // just get type with Role = clientRole
                    string role;
                    LibraryDependencyHelper.TryGetRole(name, out role);

                    // A part without a role matches any client. Whichever comes first in link
                    // order wins, either a role-less part or one whose role equals clientRole.
                    if (string.IsNullOrEmpty(role) || (role == clientRole))
                    {
                        mainTypePart = coreObject;
                        break;
                    }
                }
            }

            return mainTypePart;
        }

        #endregion

        /// <summary>
        /// Get the type core object release versions based on the version numbers
        /// </summary>
        /// <param name="typeCoreObject">Object of type core object.</param>
        /// <param name="majorVersion">Major Version</param>
        /// <param name="minorVersion">Minor Version</param>
        /// <param name="subminorVersion">Sub Minor Version</param>
        /// <returns>Version object</returns>
        public static IVersionObject GetVersionObjectFromTypeCoreObjectByVersionNumbers(ICoreObject typeCoreObject, int majorVersion, int minorVersion, int subminorVersion)
        {
            // precondition
            if (typeCoreObject == null)
            {
                throw new ArgumentNullException("typeCoreObject");
            }

            ITypeObject logicObject = GetTypeObjectFromTypeCoreObject(typeCoreObject);

            if (logicObject != null)
            {
                IList<IVersionObject> versionObjects = logicObject.GetVersions();

                foreach (IVersionObject versionObject in versionObjects)
                {
                    // The sub-minor number is compared against Version.Build. The first version
                    // that matches all three numbers is returned, and null is returned when none
                    // matches or the input is not a type.
                    IVersionInfo versionInfo = versionObject.CoreObject.GetAttributeSet<IVersionInfo>();

                    if (versionInfo.Version.Major == majorVersion && versionInfo.Version.Minor == minorVersion 
                        && versionInfo.Version.Build == subminorVersion)
                    {
                        return versionObject;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// This method get the collection of all RELEASED user type *instance* core objects relevant for a given context. 
        /// </summary>
        /// <param name="controllerTarget">
        /// The controller target of the ICoreObject, on which the nested core objects are recursively determined.
        /// </param>
        /// <returns>Core object collection of all RELEASED user type instance core objects relevant for a context</returns>
        public static ICoreObjectCollection GetAllReleasedInstanceCoreObjectsInsideContext(ICoreObject controllerTarget)
        {
            // precondition
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // The query selects only CodeBlockData and UserTypeData instances of versions in state
            // Committed. DocumentData versions are not part of this query.
            const string querystring = "USING Siemens.Automation.DomainModel "
                                       + "USING Siemens.Automation.ObjectFrame "
                                       + "USING Siemens.Automation.ObjectFrame.Core "
                                       + "USING Siemens.Automation.DomainServices.CommonTypeSystem "
                                       + "USING Siemens.Automation.CommonServices.Library.Model "
                                       + "USING Siemens.Welrator.Lang.Model.Blocks "
                                       + "USING Siemens.Welrator.Lang.Model.Libraries "
                                       + "SELECT item.OBJECTS "
                                       + "FROM DERIVED(IECPLByCopyTypeObject) t, t->TypeObjectToVersionObject<CodeBlockDataByCopyVersionObject, UserTypeDataByCopyVersionObject> o, o->IsTypeOf<CodeBlockData, UserTypeData> item "
                                       + "WHERE o.ICoreLibObjectAttributes.State = Enum(CoreLibObjectState.Committed) ";
            ICoreContext context = controllerTarget.Context;
            IQueryExpression queryExpression = context.CreateQuery(querystring);
            // The collection is returned to the caller, who is then responsible for disposing it.
            ICoreObjectCollection queryResult = context.GetCoreObjectCollection(queryExpression,
                                                                                default(CollectionFlag),
                                                                                true);
            return queryResult;
        }

        /// <summary>
        /// This method creates a copy of a released user type instance core object.
        /// The copy is created based on all attributes and relationships.
        /// </summary>
        /// <param name="releasedInstanceCoreObject">Object from released user type instance.</param>
        /// <returns>Copy of a released user type instance core object.</returns>
        public static ICoreObject MakeCopyOfReleasedInstanceCoreObject(ICoreObject releasedInstanceCoreObject)
        {
            // precondition
            if (releasedInstanceCoreObject == null)
            {
                throw new ArgumentNullException("releasedInstanceCoreObject");
            }

            // check whether the releasedInstanceCoreObject is a (released) user type instance or not
            IByCopyInstanceObject releasedByCopyInstanceObject = GetByCopyInstanceObjectFromInstanceCoreObject(releasedInstanceCoreObject);

            if (releasedByCopyInstanceObject == null)
            {
                throw new ArgumentException("The parameter 'releasedInstanceCoreObject' is not a library user type instance.");
            }

            // Only released instances are accepted; an instance that is still in work is rejected
            // here.
            if (releasedByCopyInstanceObject.IsInWork())
            {
                throw new ArgumentException("The parameter 'releasedInstanceCoreObject' is not a released library user type instance.");
            }

            // copy procedure
            ICoreObject copiedObject = null;
            IIECPLTimeStamps changeTracking = IecplUtilities.GetIECPLObject(releasedInstanceCoreObject)?.TimeStamps;
            IGenericAttributeSet coreAttributes = (IGenericAttributeSet)releasedInstanceCoreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));

            // The marker is written under LockoutChanges so that setting it is not recorded as a
            // change of the released instance. It must be in place before CopyObjects runs,
            // because it is set only for the duration of the copy.
            using (changeTracking?.LockoutChanges())
            {
                // remove reference to release state
                coreAttributes.SetAttribute(s_MakeCopyOfReleasedInstanceExpandoAttributeName, true);
            }
            // The instance is copied into its own parent, so the copy ends up next to the released
            // instance.
            var oldInstObjects = new ICoreObject[] { releasedInstanceCoreObject };
            ICoreObject[] copies = releasedInstanceCoreObject.Context.CopyObjects(oldInstObjects, releasedInstanceCoreObject.GetParent());

            // A copy is accepted only when exactly one object came back and it is not being
            // deleted or already deleted. In every other case the method returns null instead of a
            // copy.
            if (copies.Length == 1 && !copies[0].IsDeleting && !copies[0].IsDeleted)
            {
                copiedObject = copies[0];
            }

            // The marker is cleared again after the copy, whether or not a usable copy came back,
            // so the released instance does not keep it. This runs only if CopyObjects returns; an
            // exception from the copy skips it.
            using (changeTracking?.LockoutChanges())
            {
                // remove special expando attribute
                coreAttributes.SetAttribute(s_MakeCopyOfReleasedInstanceExpandoAttributeName, null);
            }

            return copiedObject;
        }

        /// <summary>
        /// Is the core object (user type) an instance of a library user type.
        /// </summary>
        /// <param name="coreObject">user type (core object)</param>
        /// <returns>true if the object is a type instance</returns>
        public static bool IsTypeInstanceCoreObject(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            using (ICoreObjectCollection version = coreObject.GetLinkedObjects(LibraryTypeData.IsInstanceOf, GetLinkedObjectsFlags.CheckObjectSpecific))
            {
                // An object counts as a type instance only when the IsInstanceOf link exists and
                // its first target is not null.
                return version.Count != 0 && version[0] != null;
            }
        }

        /// <summary>
        /// Is the version core object (user type) the main visible user type part?
        /// </summary>
        /// <param name="coreObject">user type version core object</param>
        /// <returns>true if the object is the main visible user type part</returns>
        public static bool IsMasterCopyVisiblePart(ICoreObject coreObject)
        {
            return (coreObject != null) && (coreObject.GetLinkedObject(LibraryMasterCopyData.VisiblePartInverse, GetLinkedObjectsFlags.CheckObjectSpecific) != null);
        }

        /// <summary>
        /// This method gets as output the three different objects related to a library object.
        /// </summary>
        /// <param name="coreObject">The coreObject from which is possible to get (by relationship)
        /// the other objects (TypePart(can be version in test or realised),
        /// VersionPart, VisiblePart (core objects related to )</param>
        /// <param name="typeObject">Related Type part</param>
        /// <param name="versionCoreObject">Related version part</param>
        /// <returns>The related visible part. Null if not found due to on input we have a wrong library object.</returns>
        public static ICoreObject GetRelatedLibraryCoreObjects(
            ICoreObject coreObject,
            out ICoreObject typeObject,
            out ICoreObject versionCoreObject)
        {
            // precondition
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            ICoreObject result = null;

            // switch between different object types
            // 1-- if coreObject is a type obj.
            if (coreObject.IsTypeOf(typeof(IECPLByCopyTypeObject)))
            {
                typeObject = coreObject;

                // get logic object Type
                ITypeObject logicObject = typeObject.GetLogicObject<ITypeObject>();

                // get the default version
                IVersionObject logicVersionObject;
                // When a type has no default version, all results are null except typeObject.
                if (!logicObject.TryGetDefaultVersion(out logicVersionObject))
                {
                    versionCoreObject = null;
                    return null;
                }

                versionCoreObject = logicVersionObject.CoreObject;

                if (versionCoreObject != null)
                {
                    result = GetMainVisiblePartOfVersionCoreObject(versionCoreObject);
                }
            }
            else 
            {
                // 2-- if coreObject is a version object
                if ((coreObject.IsTypeOf(typeof(CodeBlockDataByCopyVersionObject)))
                    || (coreObject.IsTypeOf(typeof(UserTypeDataByCopyVersionObject)))
                    || (coreObject.IsTypeOf(typeof(DocumentDataByCopyVersionObject))))
                {
                    versionCoreObject = coreObject;
                    typeObject =
                        versionCoreObject.GetLinkedObject(
                            VersionObjectBase.VersionObjectToTypeObject.Id);
                    result = GetMainVisiblePartOfVersionCoreObject(versionCoreObject);
                }
                else
                {
                    if (coreObject.IsTypeOf(typeof(LibraryMasterCopyData)))
                    {
                        typeObject = null;
                        versionCoreObject = null;

                        // 3--if coreObject is a visible part
                        result = GetVisiblePartOfMasterCopy(coreObject, 0);
                    }
                    else
                    {
                        // 4-- if coreObject is a user type instance
                        versionCoreObject = coreObject.GetLinkedObject(
                            LibraryTypeData.IsInstanceOf.Id);

                        if (versionCoreObject != null
                            && (versionCoreObject.IsTypeOf(typeof(CodeBlockDataByCopyVersionObject))
                                || versionCoreObject.IsTypeOf(typeof(UserTypeDataByCopyVersionObject))
                                || versionCoreObject.IsTypeOf(typeof(DocumentDataByCopyVersionObject))))
                        {
                            typeObject =
                                versionCoreObject.GetLinkedObject(
                                    VersionObjectBase.VersionObjectToTypeObject.Id);
                        }
                        else
                        {
                            versionCoreObject = null;
                            typeObject = null;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// This method gets as output the one visible user type part
        /// </summary>
        /// <param name="masterCopy">The visible part object from which indexed visible core object is determined</param>
        /// <returns>The visible part out of user type masterCopy.</returns>
        public static ICoreObject GetVisiblePartOfMonoMasterCopy(ICoreObject masterCopy)
        {
            // precondition
            if (masterCopy == null)
            {
                throw new ArgumentNullException("masterCopy");
            }

            ICoreObject result = null;

            using (ICoreObjectCollection visibleParts =
                masterCopy.GetLinkedObjects(LibraryMasterCopyData.VisibleParts.Id,
                                            GetLinkedObjectsFlags.CheckObjectSpecific))
            {
                // if more than one visible part exist an error happened
                if (visibleParts.Count == 1)
                {
                    result = visibleParts[0];
                }
            }

            return result;
        }

        /// <summary>
        /// This method gets as output the indexed visible user type part
        /// </summary>
        /// <param name="masterCopy">The visible part object from which indexed visible core object is determined</param>
        /// <param name="index">index for the wanted visible core object</param>
        /// <returns>The wanted visible part out of user type instance version, if ='null' then there are not so many visible parts as number="number"</returns>
        public static ICoreObject GetVisiblePartOfMasterCopy(ICoreObject masterCopy, int index)
        {
            // precondition
            if (masterCopy == null)
            {
                throw new ArgumentNullException("masterCopy");
            }

            using (ICoreObjectCollection visibleparts = masterCopy.GetLinkedObjects(LibraryMasterCopyData.VisibleParts.Id,
                                                                                 GetLinkedObjectsFlags.CheckObjectSpecific))
            {
                // A negative index is not checked here and is handed to the collection indexer.
                if (visibleparts.Count > index)
                {
                    return visibleparts[index];
                }
            }

            return null;
        }

        /// <summary>
        /// For a given visible part, return the corresponding type (type core object) the visible part belongs to.
        /// </summary>
        /// <param name="visiblePart">visible part for which the corresponding type is returned</param>
        /// <returns>wanted type</returns>
        public static ICoreObject GetTypeCoreObjectOfVisiblePart(this ICoreObject visiblePart)
        {
            // precondition
            if (visiblePart == null)
            {
                throw new ArgumentNullException("visiblePart");
            }

            ICoreObject result = null;
            ICoreObject versionOfVisiblePart = GetVersionCoreObjectOfVisiblePart(visiblePart);

            if (versionOfVisiblePart != null)
            {
                // A type is returned only when the owning object is an enabled by-copy version.
                // Otherwise the result is null.
                if (EnabledVersionCoreObjectType(versionOfVisiblePart))
                {
                    result = GetTypeCoreObjectOfVersionCoreObject(versionOfVisiblePart);
                }
            }

            return result;
        }
        
        /// <summary>
        /// For a given visible part, return the corresponding version object (version core object) the visible part belongs to.
        /// </summary>
        /// <param name="visiblePart">visible part for which the corresponding version is returned</param>
        /// <returns>wanted version</returns>
        public static ICoreObject GetVersionCoreObjectOfVisiblePart(this ICoreObject visiblePart)
        {
            // precondition
            if (visiblePart == null)
            {
                throw new ArgumentNullException("visiblePart");
            }

            // get version through relationship
            return visiblePart.GetLinkedObject(CoreLibraryObject.VisiblePartInverse, GetLinkedObjectsFlags.CheckObjectSpecific);
        }

        /// <summary>
        /// For a given core object of a version object, return its corresponding type core object.
        /// </summary>
        /// <param name="versionCoreObject">core object of a version object for which the corresponding type object is returned</param>
        /// <returns>wanted type of IECPLByCopyTypeObject</returns>
        public static ICoreObject GetTypeCoreObjectOfVersionCoreObject(ICoreObject versionCoreObject)
        {
            // precondition
            if (versionCoreObject == null)
            {
                throw new ArgumentNullException("versionCoreObject");
            }

            IVersionObject versionObject = GetByCopyVersionObjectFromVersionCoreObject(versionCoreObject);
            // This assumes the version logic object and its type exist. No null check is made
            // here.
            return versionObject.GetTypeObject().CoreObject;
        }

        #region Fingerprint recalculation - public

        /// <summary>
        /// Updates User Library Interface fingerprint of all visible parts, except the interface part.
        /// </summary>
        /// <param name="versionCoreObject">user type version object</param>
        public static void UpdateUserLibraryInterfaceFingerprint(ICoreObject versionCoreObject)
        {
            using (ICoreObjectCollection visiblePartsCollections = GetVisiblePartsCollections(versionCoreObject)) 
            {

                foreach (ICoreObject visiblePart in visiblePartsCollections)
                {
                    string role;
                    // Role "5" marks the interface part, which never gets this fingerprint, so it
                    // is skipped.
                    if (LibraryDependencyHelper.TryGetRole(visiblePart.GetName(), out role))
                    {
                        if (role == 5.ToString())
                        {
                            // The user library interface fingerprint is not calculated in the interface part (role = 5).
                            continue;
                        }
                    }

                    IFingerprint fingerprint =
                        visiblePart.GetService<IFingerprintContainer>().TryGetFingerprint(FingerprintId.UserLibraryInterface);

                    // Only an existing fingerprint that is invalid is recomputed. Parts without
                    // this fingerprint are left alone, and valid ones are not recalculated.
                    if (fingerprint != null && !fingerprint.IsValid)
                    {
                        visiblePart.GetService<IFingerprintContainer>().ComputeFingerprint(FingerprintId.UserLibraryInterface);
                    }
                }
            }
        }
        #endregion

        #region set committed states - public

        /// <summary>
        /// Set the state of all versionCoreObjects to state InWork
        /// </summary>
        /// <param name="versionObjectsForStateReset">List of version objects for setting state inWork</param>
        public static void SetStateToInWork(IEnumerable<ICoreObject> versionObjectsForStateReset)
        {
            // Every given version is set to InWork, whatever its current state. The intended input
            // is the list filled by SetCommittedStateForVersionObjectAndDependenciesRecursively.
            foreach (ICoreObject versionCoreObjectWhichIsSetToCommitted in versionObjectsForStateReset)
            {
                ICoreLibObjectAttributes coreLibObjectAttributes =
                    versionCoreObjectWhichIsSetToCommitted.GetAttributeSet<ICoreLibObjectAttributes>();

                coreLibObjectAttributes.State = CoreLibObjectState.InWork;
            }
        }

        /// <summary>
        /// Set the state of all versionCoreObjects (also the versionCoreObject) to state IsCommitted
        /// </summary>
        /// <param name="versionCoreObject">The versionCoreObject to be set</param>
        /// <param name="versionObjectsForStateReset">The versionCoreObject and its Dependencies TypePart, which states has been changed to later reset them</param>
        /// <returns>The list of dependencies of the versionCoreObject which has been recursively determined</returns>
        public static List<ICoreObject> SetCommittedStateForVersionObjectAndDependenciesRecursively(ICoreObject versionCoreObject,
                                                                                                    IList<ICoreObject> versionObjectsForStateReset)
        {
            IVersionObject rootLogicObject = versionCoreObject.GetService<IVersionObject>();
            // This list is a worklist that grows while it is walked by index. Dependencies found
            // on each version are appended and are visited later in the same loop. The root sits
            // at index 0 so that it is processed first.
            List<ICoreObject> recursiveDistinctDependencies = new List<ICoreObject>(new[] {
                                                                                            rootLogicObject.CoreObject
                                                                                          });

            // The loop reads Count on every pass, so entries appended inside the loop are visited
            // too. It ends once no new distinct dependency shows up.
            for (int i = 0; i < recursiveDistinctDependencies.Count; i++)
            {
                ICoreObject versCoreObject = recursiveDistinctDependencies[i];
                using (ICoreObjectCollection visibleParts = GetVisiblePartsCollections(versCoreObject))
                {
                    // Only versions whose state was actually changed to Committed are reported to
                    // the caller. Passing that list to SetStateToInWork later reverts exactly
                    // those versions and no others.
                    if (TrySetCommittedStateIfRequired(versCoreObject, visibleParts))
                    {
                        // to later reset these objects to inwork - by passing to the parameter
                        versionObjectsForStateReset.Add(versCoreObject);
                    }
                }

                // Dependencies are collected only when the root version is not in work. For an
                // in-work root only the root itself is handled, and the returned list comes back
                // empty.
                if (!rootLogicObject.IsInWork())
                {
                    IVersionObject versionObject = versCoreObject.AccessService<IVersionObject>();
                    ICoreObject[] dependencies = versionObject.GetDependencies().Select(dependency => dependency.CoreObject).ToArray();
                    // Versions already in the worklist are filtered out. This keeps shared or
                    // cyclic dependencies from being added twice, which also guarantees that the
                    // loop ends.
                    ICoreObject[] distinctDependencies = dependencies.Where(dep => !recursiveDistinctDependencies.Contains(dep)).ToArray();
                    recursiveDistinctDependencies.AddRange(distinctDependencies);
                }
            }

            // The root is removed, so the result holds only its dependencies and never the root
            // version itself.
            recursiveDistinctDependencies.Remove(rootLogicObject.CoreObject);

            return recursiveDistinctDependencies;
        }


        private static ICoreObjectCollection GetVisiblePartsCollections(ICoreObject versionCoreObject)
        {
            return versionCoreObject.GetLinkedObjects(CoreLibraryObject.VisibleParts,
                                                      GetLinkedObjectsFlags.CheckObjectSpecific);

        }

        private static bool TrySetCommittedStateIfRequired(ICoreObject versionCoreObject, ICoreObjectCollection visibleParts)
        {
            ICoreLibObjectAttributes coreLibObjectAttributes =
                    versionCoreObject.GetAttributeSet<ICoreLibObjectAttributes>();

            if (IsVersionObjectInTestForUpgrade(visibleParts, coreLibObjectAttributes))
            {
                coreLibObjectAttributes.State = CoreLibObjectState.Committed;
                return true;
            }

            return false;
        }

        private static bool IsVersionObjectInTestForUpgrade(ICoreObjectCollection visibleParts, ICoreLibObjectAttributes coreLibObjectAttributes)
        {
            // Only a version that is InWork and has at least one visible part qualifies. A version
            // without visible parts is never switched to Committed.
            return visibleParts.Count > 0 && coreLibObjectAttributes.State == CoreLibObjectState.InWork;
        }
        #endregion
    }
}
