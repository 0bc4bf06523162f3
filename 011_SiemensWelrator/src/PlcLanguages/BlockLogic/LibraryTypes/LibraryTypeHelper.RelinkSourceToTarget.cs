using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Welrator.HWCn;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Block.Compiler.Internal.DataTypeUsageMarking;
using Siemens.Welrator.Lang.BlockHandling.DOL.Members;
using Siemens.Welrator.Lang.BlockHandling.DOLInterfaces;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.Block.Compiler.Public;
using Siemens.Welrator.Lang.BLLangImpl.Internal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Debug;
using Siemens.Welrator.Lang.Documents.DocumentService.DOLExternal.Exceptions;
using Siemens.Welrator.Lang.Documents.DocumentService.DOLExternal.Members;
using Siemens.Welrator.Lang.Documents.DocumentService.DOLInterfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal;
using Siemens.Welrator.Lang.MC7plus.DOLExternal;
using Siemens.Welrator.Lang.MC7plus.DOLInterfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInterfaces.NamedValueDescription;
using Siemens.Welrator.Lang.OOPExtensions.Internal;
using Siemens.Welrator.Lang.OOPExtensions.Internal.SOfDocuments.Patching;
using Siemens.Welrator.Lang.OOPExtensions.Internal.Utilities;
using Siemens.Welrator.Lang.OOPExtensions.Utilities;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockHandling;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.Lang.Types.Internal.StructuredDataType.Members;
using Siemens.Welrator.Lang.Types.Internal.StructuredDataType.Members.Utilities;
using Siemens.Welrator.Lang.UserLibrary.DOL;
using Siemens.Welrator.Lang.Symbols.Internal;
using Siemens.Welrator.PlcLanguages.BlockCompiler;
using Siemens.Welrator.PlcLanguages.BlockCompiler.Mc7Tools;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.PlcLanguages.Toolbox.SPL.Legacy.DomainModel.DomainEntities.DlcDebug.Data;
using Siemens.Welrator.PlcLanguages.Toolbox.SPL.Legacy.DomainModel.DomainEntities.DlcDebug.Data.DocumentPatch;
using Siemens.Welrator.PlcLanguages.Utilities;
using static Siemens.Welrator.PlcLanguages.Utilities.Collections;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DependencyAnalysis;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Workflow.BlockCompile;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using IObjectService = Siemens.Automation.ObjectFrame.IObjectService;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public static partial class LibraryTypeHelper
    {
        /// <summary>
        /// Gets the usages in interface of callers.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <exception cref="ArgumentNullException">coreObject</exception>
        public static IEnumerable<ICoreObject> GetUsagesInInterfaceOfCallers(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            return InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(coreObject, true, true, false, false);
        }

        /// <summary>
        /// Gets the usages in body of callers.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <exception cref="ArgumentNullException">coreObject</exception>
        public static IEnumerable<ICoreObject> GetUsagesInBodyOfCallers(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            IIdentManagerProgramXRef identManager = coreObject.GetCommonService<IIdentManagerProgramXRef>();

            return identManager.DetermineUsagesOfBlock(coreObject);
        }

        /// <summary>
        /// Returns the data blocks that are related to the given function block
        /// via the link ObByCopy[LibTypeRef](+VersionInverse).ObByCopy[LibDataRef]+
        /// (= the general data blocks whose type is derived from the core objects given function block)
        /// </summary>
        /// <param name="sourceCoreObject">core object that determines whether the data blocks should be taken into account or not.</param>        
        /// <exception cref="ArgumentNullException">sourceCoreObject</exception>
        public static ICoreObjectCollection GetRelatedDBs(ICoreObject sourceCoreObject)
        {
            if (sourceCoreObject == null)
            {
                throw new ArgumentNullException("sourceCoreObject");
            }

            StringBuilder queryString = new StringBuilder();
            queryString.Append("USING Siemens.Automation.DomainModel ");
            queryString.Append("USING Siemens.Welrator.Lang.Model.Blocks ");
            // The query collects data blocks generated by any type derived from the source
            // object's type. The object type name is inserted into the query text as it stands.
            queryString.Append("SELECT o.OBJECTS FROM OBJECTS(DERIVED(");
            queryString.Append(sourceCoreObject.GetObjectType().Name);
            queryString.Append(")) t, t->GeneratedByThis<DataBlockData> o ");
            IQueryExpression query = sourceCoreObject.Context.CreateQuery(queryString.ToString());
            ICoreObjectCollection nextLevelCollection = sourceCoreObject.Context.GetCoreObjectCollection(query, new[] { sourceCoreObject }, CollectionFlag.None);
            return nextLevelCollection;

        }

        /// <summary>
        /// Returns the tags that are related to the given structure data type
        /// via the link DataTypeRefInverse+
        /// (= the tags whose data type is derived from the core objects given structure data type)
        /// </summary>
        /// <param name="sourceCoreObject">core object that determines whether the data blocks should be taken into account or not.</param>        
        /// <exception cref="ArgumentNullException">sourceCoreObject</exception>
        public static ICoreObjectCollection GetRelatedTags(ICoreObject sourceCoreObject)
        {
            if (sourceCoreObject == null)
            {
                throw new ArgumentNullException("sourceCoreObject");
            }

            StringBuilder queryString = new StringBuilder();
            queryString.Append("USING Siemens.Automation.DomainModel ");
            queryString.Append("USING Siemens.Automation.DomainServices.CommonTypeSystem ");
            queryString.Append("USING Siemens.Welrator.Lang.Model.Blocks ");
            // This is the same query shape as for data blocks, but it follows DataTypeRefInverse
            // to tag objects instead.
            queryString.Append("SELECT o.OBJECTS FROM OBJECTS(DERIVED(");
            queryString.Append(sourceCoreObject.GetObjectType().Name);
            queryString.Append(")) t, t->DataTypeRefInverse<EAMTZTagData> o ");
            IQueryExpression query = sourceCoreObject.Context.CreateQuery(queryString.ToString());
            ICoreObjectCollection nextLevelCollection = sourceCoreObject.Context.GetCoreObjectCollection(query, new[] { sourceCoreObject }, CollectionFlag.None);
            return nextLevelCollection;

        }


        /// <summary>
        ///  Determines whether there are relevant usages that would make the source (e.g. FC) depend on the target (e.g. FB).
        /// </summary>
        /// <param name="sourceCoreObject">The source.</param>
        /// <param name="targetCoreObject">The target.</param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public static bool IsSourceLinkedToTargetWithIdentsRelevantForLibraryTypeHandling(ICoreObject sourceCoreObject, ICoreObject targetCoreObject)
        {
            if (sourceCoreObject == null)
            {
                throw new ArgumentNullException("sourceCoreObject");
            }
            if (targetCoreObject == null)
            {
                throw new ArgumentNullException("targetCoreObject");
            }

            bool found = false;
            IIdentManager identManager = Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IdentManagerUtilities.GetIdentManagerFor(sourceCoreObject);
            using (identManager.Register(IdentManagerRegisterMode.Read))
            {
                // The loop stops at the first relevant ident, so this only answers whether one
                // exists. The outer read registration stays in effect while the nested calls run.
                foreach (IIdent ident in GetTypeOperandIdentsLinkedToSpecificObject(identManager, targetCoreObject))
                {
                    if (IsIdentRelevantForLibraryTypes(ident))
                    {
                        found = true;
                        break;
                    }
                }

            }

            return found;
        }

        public static IEnumerable<IIdent> GetTypeOperandIdentsLinkedToSpecificObject(IIdentManager identManager, ICoreObject linkTarget)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (linkTarget == null)
            {
                throw new ArgumentNullException("linkTarget");
            }
            IEnumerable<IIdent> identCollection;
            // The result is a lazy IEnumerable taken inside the read registration. Any deferred
            // enumeration by the caller runs after the registration has been disposed.
            using (identManager.Register(IdentManagerRegisterMode.Read))
            {
                identCollection = ((IIdentManagerTypeLibrary)identManager).GetTypeOperandIdentsLinkedToSpecificObject(linkTarget);
            }
            return identCollection;
        }


        public static bool IsIdentRelevantForLibraryTypes(IIdent ident)
        {
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }
            return IsIdentRelevantForLibraryTypes(TypeLibElementDependency.Create((ITypeOperand)ident));
        }

        public static bool IsIdentRelevantForLibraryTypes(TypeLibElementDependency ident)
        {
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            bool result = false;

            // When the cross-reference locations are not checked, every ident counts as relevant.
            // With checking on, an empty location list makes the ident irrelevant.
            if (ident.CheckXRefLocations)
            {
                foreach (CrossRefLocation xrefLoc in ident.XRefLocations)
                {
                    // A location counts when its net id is zero. A positive net id counts only
                    // when the location is not hidden. A negative net id never counts.
                    if (xrefLoc.NetId == 0
                        || (xrefLoc.NetId > 0 && !xrefLoc.Hidden))
                    {
                        result = true;
                        break;
                    }
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        ///  Relinks the ident links.
        /// </summary>
        /// <param name="sourceCoreObject">The source.</param>
        /// <param name="targetCoreObject">The target.</param>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public static void RelinkTypeOperandsFromSourceToTarget(ICoreObject sourceCoreObject, ICoreObject targetCoreObject, bool insideCopy = false)
        {
            if (sourceCoreObject == null)
            {
                throw new ArgumentNullException("sourceCoreObject");
            }

            if (targetCoreObject == null)
            {
                throw new ArgumentNullException("targetCoreObject");
            }

            foreach (ICoreObject blockWithUsage in InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(sourceCoreObject, true, false, false, false))
            {
                // During a copy, only blocks that have a user root part are relinked. Outside a
                // copy, every block that uses the interface is relinked.
                if (!insideCopy || InterfaceModelHelper.GetUserRootPart(blockWithUsage) != null)
                {
                    InterfaceModelHelper.TryRelinkTypeLibToNewTarget(blockWithUsage, sourceCoreObject, targetCoreObject);
                }
            }

            IIdentManagerProgramXRef identManager = sourceCoreObject.GetCommonService<IIdentManagerProgramXRef>();

            // Body usages are handled separately from the interface usages above. Each using
            // block's own ident manager is opened for writing while its idents are relinked.
            foreach (ICoreObject blockWithBodyUsage in identManager.DetermineUsagesOfBlock(sourceCoreObject))
            {
                IIdentManager identMan = (IIdentManager)Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities.IdentManagerUtilities.GetIdentManager(blockWithBodyUsage);
                using (identMan.Register(IdentManagerRegisterMode.ReadWrite))
                {
                    // The ident list is produced under its own nested read registration inside
                    // this write registration. It is then walked after that read scope has ended.
                    foreach (IIdent ident in GetTypeOperandIdentsLinkedToSpecificObject(identMan, sourceCoreObject))
                    {
                        ((IIdentManagerTypeLibrary)identMan).TryRelinkIdentFromSourceToTarget(ident, sourceCoreObject, targetCoreObject);
                    }   
                }
            }
        }

        /// <summary>
        /// the relationship from the DB to the FUB is represented in a dependency relation, 
        /// so the linked Typedef/Udt or the version core object needs to be adapted as well.
        /// </summary>
        /// <param name="dataBlockCoreObjects">data blocks where the interface occurrences are referenced to</param>
        /// <param name="sourceCoreObject">The source core object to be replaced.It is source because it belongs to the libraty.</param>
        /// <param name="targetCoreObject">The target core object to  replace the occurrences with.This comes from the project uploaded.</param>
		/// <remarks>Must be called within a LockFrame import context.</remarks>
        /// <exception cref="ArgumentNullException">sourceCoreObject
        /// or
        /// dataBlockCoreObjects</exception>
        public static void RelinkDataBlocksFromSourceToTarget(ICoreObjectCollection dataBlockCoreObjects, ICoreObject sourceCoreObject, ICoreObject targetCoreObject)
        {
            if (dataBlockCoreObjects == null)
            {
                throw new ArgumentNullException("dataBlockCoreObjects");
            }
            if (sourceCoreObject == null)
            {
                throw new ArgumentNullException("sourceCoreObject");
            }
            if (targetCoreObject == null)
            {
                throw new ArgumentNullException("targetCoreObject");
            }

            foreach (ICoreObject dataBlockCoreObject in dataBlockCoreObjects)
            {
                // Both generation relations are relinked because a data block may carry either
                // one. Each call removes only the link that points to the source and then adds one
                // to the target.
                TryRelinkCoreObjectFromSourceToTarget(dataBlockCoreObject, sourceCoreObject, targetCoreObject, "IsGeneratedFrom");
                TryRelinkCoreObjectFromSourceToTarget(dataBlockCoreObject, sourceCoreObject, targetCoreObject, "GeneratedFromMaster");
                // If we had a real type the above part would be enough. But the DB is not generated from the library version!
                InterfaceModelHelper.TryUpdateUserBlockToNewLibElement(dataBlockCoreObject, sourceCoreObject, targetCoreObject);
            }
        }

        /// <summary>
        /// when someone opens and recompiles a UDT instance, then the instance will be linked to a LibraryDataTypeVersion.
        /// This happens to all the structured tags, so a later addition of a tag to the structure will expand the instance
        /// with an additional member. To avoid this, this method changes the link.
        /// </summary>
        /// <param name="tagCoreObjects">tags the interface occurrences are referenced to</param>
        /// <param name="sourceCoreObject">The source core object to be replaced.It is source because it belongs to the libraty.</param>
        /// <param name="targetCoreObject">The target core object to  replace the occurrences with.This comes from the project uploaded.</param>
        /// <exception cref="ArgumentNullException">sourceCoreObject
        /// or
        /// tagCoreObjects</exception>
        public static void RelinkTagsFromSourceToTarget(ICoreObjectCollection tagCoreObjects, ICoreObject sourceCoreObject, ICoreObject targetCoreObject)
        {
            if (tagCoreObjects == null)
            {
                throw new ArgumentNullException("tagCoreObjects");
            }
            if (sourceCoreObject == null)
            {
                throw new ArgumentNullException("sourceCoreObject");
            }
            if (targetCoreObject == null)
            {
                throw new ArgumentNullException("targetCoreObject");
            }

            foreach (ICoreObject tagCoreObject in tagCoreObjects)
            {
                TryRelinkCoreObjectFromSourceToTarget(tagCoreObject, sourceCoreObject, targetCoreObject, "DataTypeRef");
            }
        }

        /// <summary>
        /// Tries to relink a core object's link from its current target (the source core object) to a new target (the target core object).
		/// </summary>
		/// <remarks>Must be called within a LockFrame import context.</remarks>
		/// <param name="coreObject">The object whose relationship should be changed.</param>
		/// <param name="sourceCoreObject">The source core object to be replaced.It is source because it belongs to the libraty.</param>
		/// <param name="targetCoreObject">The target core object to  replace the occurrences with.This comes from the project uploaded.</param>
		/// <param name="relationName">Name of the relation that should be changed.</param>
		/// <returns>Indication whether the relationship could be changed.</returns>
		/// <exception cref="ArgumentNullException">coreObject
		/// or
		/// sourceCoreObject
		/// or
		/// targetCoreObject
		/// or
		/// relationName</exception>
		public static bool TryRelinkCoreObjectFromSourceToTarget(ICoreObject coreObject, ICoreObject sourceCoreObject, ICoreObject targetCoreObject, String relationName)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            if (sourceCoreObject == null)
            {
                throw new ArgumentNullException("sourceCoreObject");
            }
            if (targetCoreObject == null)
            {
                throw new ArgumentNullException("targetCoreObject");
            }
            // An empty name is rejected the same way as null, and it is also reported as
            // ArgumentNullException.
            if (string.IsNullOrEmpty(relationName))
            {
                throw new ArgumentNullException("relationName");
            }

            bool wasSuccessful = false;
            IObjectTypeInfo myType = coreObject.GetObjectType();
            IObjectTypeInfo targetType = targetCoreObject.GetObjectType();
            // This indexer is expected to find the relation name on the object's type. Callers
            // pass fixed relation names that must exist on these object types.
            IRelationInfo relationToTest = myType.Relations[relationName];
            // RemoveLink is passed the source object, so only that link is dropped. Any link of
            // this relation that points elsewhere stays in place.
            if (coreObject.GetLinkedObject(relationToTest.Id) != null)
            {
                // Remove only the link to the source core object. This guarantees that links are not removed accidentally 
                // if the caller's source core object is outdated - which could be the case if this method was called for the core object's master 
                // block and the information about the caller's source core object is outdated in case the callers link is directly type-based.
                coreObject.RemoveLink(relationToTest.Id, sourceCoreObject);
            }

            // The new link is added only when the type permits it. In that case the method returns
            // false, but the source link may already be gone, so a failed call can leave the
            // relation empty.
            if (myType.CanLinkTo(targetType, relationToTest))
            {
                coreObject.AddLink(relationToTest.Id, targetCoreObject);
                wasSuccessful = true;
            }
            return wasSuccessful;
        }

        /// <summary>
        /// Needed for FC dependencies. We do not want that the FC gets instantiated for each call.
        /// In a first step still the master was stored, so the content holding the version information
        /// will be copied.
        /// But then the master of the FC got deleted, when the user created a new call.
        /// So now the master will be stored.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        public static List<IVersionObject> TryGetStructuralChangeRelevantDependentsExceptImmediateDependentsRecursive(ICoreObject coreObject)
        {
            return ProcessDependentRecursively(coreObject, false);
        }

        private static List<IVersionObject> ProcessDependentRecursively(ICoreObject coreObject, bool addImmediateDependents)
        {
            List<IVersionObject> result = new List<IVersionObject>();
            if (coreObject == null) return result;

            ICoreAttributes attributes = coreObject.GetAttributeSet<ICoreAttributes>();
            // FC objects end the recursion with an empty list, so function dependencies are never
            // followed or collected.
            if (attributes.Subtype == "FC") return result;

            // Document handles are resolved through their version object's dependents instead of
            // the library root part. Each dependent's visible part then restarts the recursion,
            // and immediate dependents are included.
            if (IsDocumentHandleData(coreObject))
                return GetDocumentHandleDataDependentRecursively(coreObject);

            ICoreObject libraryRootCoreObject = InterfaceModelHelper.GetLibraryRootPart(coreObject);
            // The root id of the library part is what decides which dependents actually use this
            // type. GetLibraryRootPart must return non-null here.
            ObjectId coreObjectRootId = libraryRootCoreObject.Id;

            IEnumerable<ICoreObject> dependents = InterfaceModelHelper.GetDependentsForLibraryBlock(coreObject);
            foreach (ICoreObject dependentCoreObject in dependents)
            {
                bool processDependent = CanProcessDependent(coreObjectRootId, dependentCoreObject);

                if (processDependent)
                {
                    // The top-level call passes false, which excludes the direct dependents.
                    // Deeper levels pass true, so each qualifying dependent's version object is
                    // added before its own dependents. There is no visited set, so a cycle of
                    // dependents would recurse without end.
                    if (addImmediateDependents)
                    {
                        ICoreObject visiblePart = dependentCoreObject.GetLinkedObject(ByCopyVersionObject.VisiblePartInverse);
                        result.Add(LibraryDependencyHelper.GetVersionObjectFromCoreObject(visiblePart));
                    }
                    result.AddRange(ProcessDependentRecursively(dependentCoreObject, true));
                }
            }

            return result;
        }

        private static bool CanProcessDependent(ObjectId coreObjectRootId, ICoreObject dependentCoreObject)
        {
            bool processDependent = false;
            IBLBlockInterfaceInternal blBlockInterfaceInternal = InterfaceModelHelper.GetBlockInterfaceInternal(dependentCoreObject);
            // A dependent qualifies only when it uses the type outside the temp and constant
            // sections.
            if (blBlockInterfaceInternal.UsesExternalTypeInAnySectionExceptTempConstant(coreObjectRootId))
            {
                processDependent = true;
            }

            return processDependent;
        }

        private static bool IsDocumentHandleData(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return false;
            }

            return coreObject.IsTypeOf(DocumentHandleData.FullName);
        }

        private static List<IVersionObject> GetDocumentHandleDataDependentRecursively(ICoreObject coreObject)
        {
            List<IVersionObject> result = new List<IVersionObject>();

            ICoreObject linkedVisiblePart = coreObject.GetLinkedObject(ByCopyVersionObject.VisiblePartInverse);

            IVersionObject versionObject = LibraryDependencyHelper.GetVersionObjectFromCoreObject(linkedVisiblePart);
            IEnumerable<IVersionObject> changeRelevantDependents = versionObject.GetDependents();

            foreach (IVersionObject changeRelevantDependent in changeRelevantDependents)
            {
                ICoreObject visiblePart = IecplLibraryTypeHelper.GetVisiblePartFromVersionCoreObject(changeRelevantDependent.CoreObject);
                result.AddRange(ProcessDependentRecursively(visiblePart, true));
            }

            return result;
        }

        private static IEnumerable<IIdent> GetIdentsOfTypeBase(IIdentManager identManager, Type identType, bool withDerivations)
        {
            IEnumerable<IIdent> allIdents;
            using (identManager.Register(IdentManagerRegisterMode.Read))
            {
                allIdents = ((IIdentManagerExternal)identManager).GetIdentsByType(identType, withDerivations, IdentSearchMode.OnlyReal);
            }

            return allIdents;
        }

        private static ISystemLibraryElementsResolver GetSystemLibraryElementsResolver(ICoreObject coreObject)
        {

            ISwTarget swTarget = (ISwTarget)DomainEntityAccess.Instance.TryGetSplSwTarget(coreObject.GetTarget());

            ISystemLibraryElementsResolverFactory systemLibraryElementsResolverFactory =
                coreObject.GetWorkingContext().DlcResolver.Get<ISystemLibraryElementsResolverFactory>();

            return systemLibraryElementsResolverFactory.CreateSystemLibraryElementsResolver(swTarget);
        }

        /// <summary>
        /// Provides the extra meta information for the given core object. A dependent core object is required to be able to provide meta data in export context.
        /// </summary>
        /// <param name="exportMode">The export context the meta data will be exported in.</param>
        /// <param name="instanceCoreObject">The core object possibly containing library meta data.</param>
        /// <param name="xmlWriter">The XML writer to use for the export.</param>
        /// <param name="iepclFacade">The IECPL facade to use to retrieve the dependent core object.</param>
        public static void ExportLibraryTypeInformation(ExportMode exportMode, ICoreObject instanceCoreObject, XmlWriter xmlWriter, IIecplFacade iepclFacade)
        {
            // Null arguments cause a silent return instead of an exception, unlike the import
            // methods.
            if (instanceCoreObject != null && xmlWriter != null && iepclFacade != null)
            {
                // An export needs the object this instance is an instance of. Without it, nothing
                // is written.
                ICoreObject dependentCoreObject = instanceCoreObject.GetLinkedObject(CoreObject.IsInstanceOf);
                if (dependentCoreObject != null)
                {
                    ExportLibraryTypeInformation(exportMode, instanceCoreObject, dependentCoreObject, xmlWriter, iepclFacade);
                }
            }
        }

        /// <summary>
        /// Provides the extra meta information for the given core object in library export.
        /// </summary>
        /// <param name="visiblePartCoreObject">The visible part core object possibly containing library meta data.</param>
        /// <param name="xmlWriter">The XML writer to use for the export.</param>
        /// <param name="iecplFacade">The IECPL facade to use to retrieve the dependent core object.</param>
        public static void ExportLibraryTypeInformationInLibrary(ICoreObject visiblePartCoreObject, XmlWriter xmlWriter, IIecplFacade iecplFacade)
        {
            if (visiblePartCoreObject != null && xmlWriter != null && iecplFacade != null)
            {
                ICoreObject versionCoreObject = visiblePartCoreObject.GetLinkedObject(CoreObject.VisiblePartInverse);
                if (versionCoreObject != null)
                {
                    // In library export the instance argument is null, and the version object
                    // linked from the visible part serves as the dependent.
                    ExportLibraryTypeInformation(ExportMode.Library, null, versionCoreObject, xmlWriter, iecplFacade);
                }
            }
        }

        public static void ImportLibraryTypeInformation(XmlReader xmlReader, ICoreObject coreObject)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException("xmlReader");
            }
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }
            XmlReader innerReader = null;

            string typeGuidAttributeValue = xmlReader["LibraryUserTypeTypeGuid"];
            string versionGuidAttributeValue = xmlReader["LibraryUserTypeVersionGuid"];
            string displayVersionAttributeValue = xmlReader["LibraryUserTypeDisplayVersion"];
            // All three user-type attributes must be present and non-empty before a synthetic
            // element is built. If any one is missing, the reader is used directly, but only when
            // it carries the version attribute. Otherwise nothing is imported.
            if (!string.IsNullOrEmpty(typeGuidAttributeValue)
                && !string.IsNullOrEmpty(versionGuidAttributeValue)
                && !string.IsNullOrEmpty(displayVersionAttributeValue))
            {
                // The values are put into the markup as read, with no escaping. A quote or angle
                // bracket in any of them makes the synthetic element malformed.
                string xmlString = string.Format("<{3} TypeGuid=\"{0}\" VersionGuid=\"{1}\" DisplayVersion=\"{2}\" />"
                        , typeGuidAttributeValue
                        , versionGuidAttributeValue
                        , displayVersionAttributeValue
                        , s_IsUserLibraryElementTagName);

                XmlReader reader = XmlReader.Create(new StringReader(xmlString));
                // The single Read moves the new reader onto the synthetic element, so its Name and
                // attributes can be read below just like a reader positioned by the caller.
                reader.Read();
                innerReader = reader;
            }
            else if (xmlReader[s_VersionAttributeName] != null)
            {
                innerReader = xmlReader;
            }

            // the IsUsedLibraryElement tag was read by the openness or in PlcXmlManager.OpenBlockInternal
            if (innerReader != null)
            {
                CoreXmlBlob versionAttributesBlob = new CoreXmlBlob();
                using (XmlWriter writer = versionAttributesBlob.GetXmlWriter())
                {
                    // The blob copies the current element's name and all of its attributes. Moving
                    // through the attributes leaves the reader on the last attribute, and the Read
                    // below then steps on to the content.
                    writer.WriteStartElement(innerReader.Name);
                    while (innerReader.MoveToNextAttribute())
                    {
                        writer.WriteNotNullAttribute(innerReader.Name, innerReader.Value);
                    }
                    // Only an AdditionalParts element that follows the attributes right away is
                    // copied. After the Read the reader sits on the next node, which is why the
                    // dependency check below needs no further Read.
                    if (innerReader.Read() && innerReader.IsStartElement() && innerReader.Name == s_AdditionalPartsTagName)
                    {
                        string additionalPartsXml = innerReader.ReadOuterXml();
                        //Since innerReader was created by XmlReader.Create(new StringReader(xmlString)), we can not feed 
                        // the whole writer's buffer as cached by CoreXmlBlob-expando to a re-created XmlWriter with the
                        // good encoding settings, and have this placed before the text from the StringReader.
                        // Hence the simple solution is to increase what is already known is the future expando 
                        // content, and to let them be written to the XmlWriter in a manner without internal buffer.
                        writer.WriteRaw(additionalPartsXml);
                    }
                    // tag names from IecplLibTypeDependencies must be the same here and in BlkInterfaceExportHelper.ExportLibraryDependency
                    if (innerReader.IsStartElement() && innerReader.Name == "IecplLibTypeDependencies")
                    {
                        string libTypeDependencies = innerReader.ReadOuterXml();
                        writer.WriteRaw(libTypeDependencies);
                    }
                    writer.WriteEndElement();
                }

                SetIsUserLibraryElementExpandoAttribute(coreObject, versionAttributesBlob);
            }
        }

        public static bool ImportLibraryTypeInformationForOpenness(ICoreObject instanceCoreObject, XmlReader xmlReader, DependencyInstantiationMode dependencyInstantiationMode, IFeedbackContext feedbackContext, IMessageCell parentMessageCell, IIecplFacade iecplFacade)
        {
            // Null arguments, a disabled object type, or unreadable type information all return
            // false without relinking.
            if (instanceCoreObject == null || xmlReader == null || iecplFacade == null)
            {
                return false;
            }

            if (!EnabledCoreObjectType(instanceCoreObject))
            {
                return false;
            }

            string instanceName = instanceCoreObject.GetName();

            LibraryTypeInformationContainer libTypeInfoContainer = new LibraryTypeInformationContainer();
            if (!libTypeInfoContainer.ReadLibraryTypeInformation(xmlReader, instanceName))
            {
                return false;
            }

            return RelinkInstanceWithLibraryTypeVersion(libTypeInfoContainer, iecplFacade.GetControllerTarget(instanceCoreObject), instanceCoreObject, instanceName, dependencyInstantiationMode, feedbackContext, parentMessageCell, iecplFacade);
        }

        /// <summary>
        /// Links the uploaded document instance objects with their library type versions.
        /// </summary>
        /// <param name="uploadedObjects">The uploaded objects.</param>
        /// <param name="workingContext">The working context.</param>
        /// <param name="feedbackContext">The feedback context.</param>
		/// <remarks>Must be called within a LockFrame import context.</remarks>
		/// <param name="parentMessageCell">The parent message cell.</param>
        /// <param name="iecplFacade">The iecpl facade.</param>
        /// <exception cref="System.ArgumentNullException">
        /// uploadedObjects
        /// or
        /// workingContext
        /// or
        /// feedbackContext
        /// or
        /// parentMessageCell
        /// or
        /// iecplFacade
        /// </exception>
        public static ILinkLibraryTypeToUploadedBlocksResult TryLinkUploadedObjectsToLibraryUserElement(IList<ICoreObject> uploadedObjects, IWorkingContext workingContext, IFeedbackContext feedbackContext, IMessageCell parentMessageCell, IIecplFacade iecplFacade)
        {
            if (uploadedObjects == null)
            {
                throw new ArgumentNullException("uploadedObjects");
            }
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            if (feedbackContext == null)
            {
                throw new ArgumentNullException("feedbackContext");
            }
            if (parentMessageCell == null)
            {
                throw new ArgumentNullException("parentMessageCell");
            }
            if (iecplFacade == null)
            {
                throw new ArgumentNullException("iecplFacade");
            }

            LinkLibraryTypeToUploadedBlocksResult result = new LinkLibraryTypeToUploadedBlocksResult();
            // An empty upload returns the fresh result object, which reports no failures.
            if (uploadedObjects.Count == 0)
            {
                return result;
            }
            // The first uploaded object's target is taken as the controller for the whole batch.
            ICoreObject controllerTarget = uploadedObjects[0].GetTarget();

            using (IMakeService makeService = (IMakeService)workingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.PLCrossRef.MakeService"))
            {
                makeService.Initialize(controllerTarget, uploadedObjects, true);
                // A HashSet is used so that instance objects found directly, and again in the
                // sorted compile order, are relinked only once. Directly found instances are added
                // first.
                HashSet<ICoreObject> instanceDocumentObjects = new HashSet<ICoreObject>();
                foreach (ICoreObject uploadedObject in uploadedObjects)
                {
                    if (CheckIfCoreObjectIsDocumentInstanceObject(uploadedObject))
                    {
                        instanceDocumentObjects.Add(uploadedObject);
                    }
                }
                instanceDocumentObjects.AddRange(makeService.SortBlocksToCompile(uploadedObjects));
                foreach (ICoreObject instanceDocumentObject in instanceDocumentObjects)
                {
                    // A failure is recorded and the loop carries on, so every object is attempted.
                    if (!RelinkInstanceWithLibraryTypeVersion(instanceDocumentObject, DependencyInstantiationMode.AlwaysLinking, feedbackContext, parentMessageCell, iecplFacade))
                    {
                        result.Success = false;
                        result.FailedUploadObjects.Add(instanceDocumentObject);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Return false only if a problem occurred, that refuses to continue with the import/compile process.
        /// </summary>
        public static bool CheckRelinkWithLibraryTypeVersion(ICoreObject instanceCoreObject, IFeedbackContext feedbackContext, IMessageCell parentMessageCell, IIecplFacade iecplFacade)
        {
            if (instanceCoreObject == null)
            {
                throw new ArgumentNullException("instanceCoreObject");
            }
            if (iecplFacade == null)
            {
                throw new ArgumentNullException("iecplFacade");
            }

            LibraryTypeInformationContainer libTypeInfoContainer;
            // An object without usable library expando information is not an error, so true lets
            // the process continue.
            if (!ProcessIsUserLibraryElementExpandoAttribute(instanceCoreObject, out libTypeInfoContainer))
            {
                return true;
            }

            return RelinkInstanceWithLibraryTypeVersion(libTypeInfoContainer, iecplFacade.GetControllerTarget(instanceCoreObject), null, instanceCoreObject.GetName(), DependencyInstantiationMode.AlwaysLinking, feedbackContext, parentMessageCell, iecplFacade);
        }

        public static bool CheckRelinkWithLibraryTypeVersion(CoreXmlBlob coreXmlBlob, ICoreObject controllerTarget, string instanceName, IFeedbackContext feedbackContext, IMessageCell parentMessageCell, IIecplFacade iecplFacade)
        {
            if (coreXmlBlob == null)
            {
                throw new ArgumentNullException("coreXmlBlob");
            }
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            if (instanceName == null)
            {
                throw new ArgumentNullException("instanceName");
            }
            if (iecplFacade == null)
            {
                throw new ArgumentNullException("iecplFacade");
            }

            LibraryTypeInformationContainer libTypeInfoContainer;
            // A blob with no library information is not an error here, for the same reason.
            if (!ProcessIsUserLibraryElementExpandoAttribute(coreXmlBlob, instanceName, out libTypeInfoContainer))
            {
                return true;
            }

            return RelinkInstanceWithLibraryTypeVersion(libTypeInfoContainer, controllerTarget, null, instanceName, DependencyInstantiationMode.AlwaysLinking, feedbackContext, parentMessageCell, iecplFacade);
        }
   }
}
