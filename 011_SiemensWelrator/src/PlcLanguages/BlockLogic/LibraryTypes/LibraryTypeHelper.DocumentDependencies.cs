/*
 * Gathers the blocks and data types a core object depends on, so that library type dependencies
 * can be matched, recorded and checked. Dependency idents come from three sources: the block
 * interface, named value type documents, and code block or data type operands found by an ident
 * manager scan. These idents are matched by name against a target object to fill a name-keyed
 * dictionary, which is then written as Xml. Other helpers read PLC firmware and order-number
 * patterns, and re-run child dependency checks for by-copy instances while sharing one
 * version-to-instance map across the loop. The rest validate namespace attributes and walk a
 * semantic tree to find which instances reference the declarations of a document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
using Siemens.Welrator.Lang.Block.Interfaces;
using Siemens.Welrator.Lang.Block.Interfaces.Extension;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal.Tracing;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentHandling.Queries;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.TransactionHandles;
using Siemens.Welrator.Lang.Documents.DOLInternal.Transactions;
using Siemens.Welrator.Lang.Exceptions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Parameter;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Library.LibraryModel;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.SpecialObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces.NameConstraint;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.SystemDataTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.SystemFunctions.DOLExternal;
using Siemens.Welrator.Lang.SystemFunctions.DOLExternal.CommonModel;
using Siemens.Welrator.Lang.SystemFunctions.DOLInternal.Resolver;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.DataProvider;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.General.Algo;
using Siemens.Welrator.Lang.Toolbox.General.Main;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.Wrapping;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Extensibility;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.BlockLogic.ObjectModel;
using Siemens.Welrator.PlcLanguages.BlockLogic.ObjectModel.DocumentService;
using Siemens.Welrator.PlcLanguages.BlockLogic.ObjectModel.DocumentService.Helpers;
using Siemens.Welrator.PlcLanguages.BlockLogic.ObjectModel.DocumentService.Queries;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.PathManagement;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLExternal.LibraryModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public static partial class LibraryTypeHelper
     {
        // Writes the given dependency information as Xml.
        private static void WriteXmlFromDependencyInformation(IDictionary<string, IDependencyInformationContainer> dependencyInformation, System.Xml.XmlWriter xmlWriter)
        {           
            // Each entry becomes one child element under a single root element, so an empty
            // dictionary still produces an empty root element.
            xmlWriter.WriteStartElement("IecplLibTypeDependencies");
            
            // Entries are written in the dictionary's enumeration order. The key itself is not
            // written, only the container values; when AddDependencyInformation fills the
            // dictionary, each container's IdentName equals its key.
            foreach (KeyValuePair<string, IDependencyInformationContainer> dictElem in dependencyInformation)
            {
                xmlWriter.WriteStartElement(s_DependencyTagName);

                // Each child gets three attributes: the ident name, the version guid and the
                // customer type part name, all read from the container.
                xmlWriter.WriteAttribute(s_NameAttributeName, dictElem.Value.IdentName);
                xmlWriter.WriteAttribute(s_ReferenceVGuidAttributeName, dictElem.Value.DependencyVersionGuid);
                xmlWriter.WriteAttribute(s_ReferenceNameAttributeName, dictElem.Value.DependencyCustomerTypePartName); 

                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }

        // Collects the dependency information for the idents linking the caller to the callee.
        private static void AddDependencyInformation(IDictionary<string, IDependencyInformationContainer> dependencyInformation, ICoreObject caller, ICoreObject callee, string dependencyVersionGuid, string dependencyCustomerTypePartName)
        {
            IList<TypeLibElementDependency> relatedIdents;
            // The boolean result is ignored; when nothing matches, relatedIdents is an empty list
            // and the loop adds nothing.
            IsTargetLinkedToSourceOverRelatedIdentsByName(caller, callee, out relatedIdents);
            foreach (TypeLibElementDependency ident in relatedIdents)
            {
                string typeNamePath = ident.Name;
                
                // avoid duplicate strings
                if (dependencyInformation.ContainsKey(typeNamePath))
                {
                    // The first container stored for a name wins, so a later caller and callee
                    // pair with the same ident name keeps the earlier version guid and part name.
                    continue;
                }

                // Every ident matched in this call gets the same guid and part name, those of the
                // current callee.
                IDependencyInformationContainer dependencyInformationContainer = new DependencyInformationContainer() 
                                                                                    { IdentName = typeNamePath, 
                                                                                      DependencyVersionGuid = dependencyVersionGuid, 
                                                                                      DependencyCustomerTypePartName=dependencyCustomerTypePartName };
                dependencyInformation.Add(typeNamePath, dependencyInformationContainer);
            }
        }

        // determine the related idents between instances and library types.
        public static bool IsTargetLinkedToSourceOverRelatedIdentsByName(ICoreObject sourceCoreObject, ICoreObject targetCoreObject, out IList<TypeLibElementDependency> relatedIdents)
        {
            if (sourceCoreObject == null)                   
                throw new ArgumentNullException("sourceCoreObject");
            if (targetCoreObject == null)
                throw new ArgumentNullException("targetCoreObject");

            bool returnValue = false;
            // relatedIdents is always a new list, even when nothing matches or the method returns
            // false, so callers can iterate it without a null check.
            relatedIdents = new List<TypeLibElementDependency>();

            string typeId;
            // For a document-based user library element, the name to match is the ident name found
            // for the dependency document; for any other target it is the target's own name.
            if (CheckIfCoreObjectIsDocumentInstanceObject(targetCoreObject))
            {
                typeId = FindIdentNameofDependencyDocument(sourceCoreObject, targetCoreObject);
            }
            else
            {
                typeId = targetCoreObject.GetName();
            }
            
            // Every dependency ident of the source is compared to typeId with case-sensitive
            // string equality. All matches are kept, so the same name can appear more than once,
            // and the result is true as soon as one matches.
            IList<TypeLibElementDependency> dependencyList = GetFbFcMfbIdents(sourceCoreObject);
                foreach (TypeLibElementDependency tlibDependency in dependencyList)
                {                                                             
                    if (tlibDependency.Name == typeId)
                    {
                        returnValue = true;
                        relatedIdents.Add(tlibDependency);
                    }
                }

            return returnValue;
        }

        public static bool CheckIfCoreObjectIsDocumentInstanceObject(ICoreObject instanceCoreObject )
        {
            // Returns false when the object has no by-copy instance object or that object does not
            // implement IDocumentUserLibraryElement; otherwise the element's own flag decides.
            IDocumentUserLibraryElement csObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(instanceCoreObject) as IDocumentUserLibraryElement;
            if (csObject == null)
                return false;
            else
                return csObject.IsDocumentUserLibraryElement;                     
        }

        /// <summary>
        /// Get the PLC Firmware version of a PLC target.
        /// </summary>
        /// <param name="controllerTarget">Controller target to get the PLC Firmware version for.</param>
        /// <param name="mddPersistentCache"><see cref="IMddPersistentCache"/> that receives caching
        /// requests for caching MDD-specific attributes.</param>
        /// <returns>The firmware version, or null if none is known.</returns>
        private static string GetLibraryPLCFirmwareVersionUncached(ICoreObject controllerTarget, IMddPersistentCache mddPersistentCache)
        {
            // The controller target's MDD properties are read through the cache object's uncached
            // accessor.
            IMddProperties mddProperties = mddPersistentCache.GetMddPropertiesUncached(controllerTarget);

            // If no firmware version is known, .GetPropertyOrDefault() will return the default value.
            string firmware = mddProperties.GetPropertyOrDefault("FwVersion", default(string));

            return firmware;
        }

        private static string GetLibraryPLCOrderNumber(ICoreObject controllerTarget)
        {
            // The cast assumes the target info's VersionInfo is a VelvoTroVersionInfoAllPlcs; any
            // other type throws InvalidCastException.
            PlcFamily plcLibFamily = ((VelvoTroVersionInfoAllPlcs)IecplUtilities.GetTargetInfo(controllerTarget).VersionInfo).PlcLibraryFamily;

            string orderNoString;

            // Each listed family maps to a fixed order-number pattern, with two families sharing
            // one pattern. The unknown family yields an empty string, and any enum value not
            // listed throws.
            switch (plcLibFamily)
            {
                case PlcFamily.PlcS7300:
                    orderNoString = "6ES7 3XX-XXXXX-XXXX";
                    break;
                case PlcFamily.PlcS7400:
                    orderNoString = "6ES7 4XX-XXXXX-XXXX";                    
                    break;
                case PlcFamily.PlcS71200:
                case PlcFamily.PlcU300CPU:
                    orderNoString = "6ES7 2XX-XXXXX-XXXX";                    
                    break;
                case PlcFamily.PlcS71500:
                    orderNoString = "6ES7 5XX-XXXXX-XXXX";                    
                    break;
                case PlcFamily.PlcUnknown:
                    orderNoString = String.Empty;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("The PLC \"" + plcLibFamily.ToString() + "\" is unknown!");
            }

            return orderNoString;
        }        
              
        
        //Return if an re-creation of dependencies was necessary in that case we will need to check if the linked block is consistent anymore
        private static bool ReCreateDependenciesForLibraryTypeInstances(IEnumerable<IByCopyInstanceObject> instanceObjects, IList<ICoreObject>  selectedObjects, IMakeContext makeContext, IIecplFacade iecplFacade, out bool isConsistent)
        {
            // isConsistent starts true and only ever turns false, so a single inconsistent
            // instance makes the whole result inconsistent.
            bool dependenciesRecreated = false;
            isConsistent = true;

            // One map is shared by every instance in the loop. Versions already resolved to an
            // instance on the target are therefore reused by later iterations and by
            // GetInstanceOfVersionOnTarget.
            IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget =
                     new PEDictionary<IVersionObject, IInstanceObject>();

            // Collect all information if we have a valid instance objects as dependents
            foreach (IByCopyInstanceObject instanceObject in instanceObjects)
            {
                // The version is cast to IByCopyVersionObject in the call below; a version of
                // another kind throws InvalidCastException.
                IVersionObject matchingVersion = instanceObject.GetVersion();
                ICoreObject controllerTarget = iecplFacade.GetControllerTarget(instanceObject.CoreObject);

                bool isInstanceConsistent;

                if (ReCreateDependenciesForLibraryTypeInstance(controllerTarget, instanceObject, (IByCopyVersionObject)matchingVersion, makeContext, instancesOfVersionsOnTarget, out isInstanceConsistent))
                {
                    dependenciesRecreated = true;
                    // Recreation can leave the original instance deleted. When that instance was
                    // in the selection, it is replaced by the instance of the same version on the
                    // target, so the selection does not keep a deleted object.
                    if (selectedObjects != null && instanceObject.CoreObject.IsDeleted)
                    {
                        // Remove returns false when the object was not selected, and in that case
                        // nothing is added.
                        if (selectedObjects.Remove(instanceObject.CoreObject))
                        {
                            IInstanceObject instance = GetInstanceOfVersionOnTarget(matchingVersion, controllerTarget, instancesOfVersionsOnTarget);
                            selectedObjects.Add(instance.CoreObject);
                        }

                    }
                }

                if (!isInstanceConsistent)
                    isConsistent = false;
            }

            return dependenciesRecreated;
        }

        //Return if an re-creation of dependencies was necessary 
        private static bool ReCreateDependenciesForLibraryTypeInstance(ICoreObject controllerTarget, 
            IByCopyInstanceObject instanceObject, 
            IByCopyVersionObject versionObject, 
            IMakeContext makeContext, 
            IDictionary<IVersionObject, IInstanceObject> instancesOfVersionsOnTarget,
            out bool isConsistent)
        {
            bool dependenciesRecreated = false;
            // A temporary feedback context is passed to the consistency helper, while the messages
            // it produces are collected in the local list.
            IFeedbackService feedbackService = controllerTarget.GetCommonService<IFeedbackService>();
            IFeedbackContext feedbackContext = feedbackService.CreateFeedbackContext("temp");

            IList<IMessageCell> messages = new List<IMessageCell>();

            // Runs in CheckFromIIT mode with the instance's parent object and the shared
            // version-to-instance map; the helper's return value becomes the consistency flag.
            isConsistent = ConsistencyCheckHelper.Instance.CheckAndCorrectChildDependenciesOfInstance(
                DependencyInstantiationMode.CheckFromIIT,
                instanceObject,
                versionObject,
                instanceObject.CoreObject.GetParent(),
                null,
                feedbackContext,
                messages,
                instancesOfVersionsOnTarget);

            // Recreation is detected only by the helper having produced messages. With no messages
            // the method reports false, even when isConsistent is false.
            if (messages.Count > 0)
            {
                dependenciesRecreated = true;
                // Messages are logged against the instance of the version on the target, looked up
                // through the shared map, not against the instance passed in.
                IInstanceObject instanceOnTarget = GetInstanceOfVersionOnTarget(versionObject, controllerTarget, instancesOfVersionsOnTarget);
                makeContext.Log.RecordAdditionalMessages(instanceOnTarget.CoreObject, messages);
            }
            return dependenciesRecreated;
        }

        //Validation of 'Namespace Attribute' value
        private static bool ValidateNamespaceAttribute(ICoreObject instanceCoreObject, string entityName, string typeNamespace, out string errorDescription)
        {
            var workingContext = instanceCoreObject.GetWorkingContext();
            // The name constraint factory is loaded by name through the DLC manager; the cast
            // throws if the loaded object is of another type.
            INameConstraintFactory lDefaultInstance = (INameConstraintFactory)workingContext.DlcManager.Load("Lang.Platform.Namespaces.NameConstraintFactory");

            var lValidator = lDefaultInstance.CreateValidatorInstance();
            var lResult = lValidator.ValidateNamespace(typeNamespace);
            // The entity name is checked only when the namespace itself is valid, so lResult holds
            // the first failure found.
            if (lResult.Failure == NameConstraintFailure.OK)
            {
                lResult = lValidator.ValidateEntityNameInNamespace(entityName, typeNamespace);
            }
            // errorDescription is set on every path, including success, and always starts with the
            // quoted entity name. Only the return value tells success apart from failure.
            errorDescription = "'" + entityName + "'- Namespace : " + lResult.ErrorDescription; ;

            return lResult.Failure == NameConstraintFailure.OK;
        }


       


        internal static ISemanticTreeFactory GetSemanticTreeFactory(IWorkingContext workingContext)
        {
            var dlcManager = workingContext.DlcManager;
            // A null load result stays null after the cast, and callers treat that as the semantic
            // model not being available.
            return (ISemanticTreeFactory)dlcManager.Load("Lang.Symbols.SemanticModel.SemanticTreeFactory");

        }

        public static IEnumerable<IDeclaration> GetDeclarationsForDocumentFromSemanticTree(ICoreObject controllerTarget, SplDocument document,out ISemanticTreeFactory semanticTreeFactory)
        {
            if (controllerTarget == null)
                throw new ArgumentNullException(nameof(controllerTarget));
            if (document == null)
                throw new ArgumentNullException(nameof(document));
            
            // Starts as an empty list so that the early return yields an empty sequence rather
            // than null.
            IEnumerable<IDeclaration> declarations = new List<IDeclaration>();
            // The factory is handed back through the out parameter for two reasons. Callers can
            // tell an unavailable model from a document with no declarations, and they can reuse
            // the factory for GetBlockContainingDeclaration.
            semanticTreeFactory = LibraryTypeHelper.GetSemanticTreeFactory(controllerTarget.GetWorkingContext());
            //We are not in a state where we can load a semantic tree , since due to remove of DLL we will have no access to semantic Tree.
            if (semanticTreeFactory == null)
                return declarations;

            // The semantic tree is built for the controller's SPL software target, and only
            // declarations defined in the document's source, selected by document Id, are
            // returned.
            ISwTarget swTarget = DomainEntityAccess.Instance.TryGetSplSwTarget(controllerTarget);
            ISemanticTree semanticTree = semanticTreeFactory.CreateSemanticTree(swTarget, true);
            declarations = semanticTreeFactory.GetSemanticTreeLookup(semanticTree).GetDeclarationsDefinedInSource(document.Id);
            return declarations;
        }

        public static ICoreObject GetBlockContainingDeclaration(ISemanticTreeFactory semanticTreeFactory,IDeclaration parentDeclaration)
        {
            if (semanticTreeFactory == null)
                throw new ArgumentNullException(nameof(semanticTreeFactory));
            if (parentDeclaration == null)
                throw new ArgumentNullException(nameof(parentDeclaration));

            // Each declaration names its data provider by id. That provider supplies the resolver
            // that maps the declaration back to its business logic object.
            IDeclarationDataProvider usedDeclarationDataProvider = semanticTreeFactory.GetDeclarationDataProvider(parentDeclaration.DeclarationDataProviderId);
            var businessLogicResolver = usedDeclarationDataProvider.GetService<IBusinessLogicResolver>();
            // Returns null when the provider offers no business logic resolver; otherwise it
            // returns the resolved object's CoreObject.
            if (businessLogicResolver == null)
                return null;
            else
                return businessLogicResolver.GetBusinessLogic<IIECPLObject>(parentDeclaration).CoreObject;
        }

        public static IEnumerable<IInstanceObject> GetDocumentInstanceDependents(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");

            // A hash set is used so that an instance referenced from several symbols or
            // declarations is returned only once.
            PEHashSet<IInstanceObject> dependents = new PEHashSet<IInstanceObject>();
            ILibraryTypeHelperFacade libraryTypeHelperFacade = LibraryTypeHelperFacade.Instance;
            SplDocument splDocument;
            // A core object without a document is treated as an inconsistent state and throws,
            // instead of returning an empty result.
            if (!libraryTypeHelperFacade.TryFindDocument(coreObject.GetWorkingContext(), coreObject, out splDocument))
                throw new InvalidOperationException("Document not found for the given core object. This is an inconsistent state.");

            IEnumerable<IDeclaration> declarations;
            ISemanticTreeFactory semanticTreeFactory;
            // Declarations are looked up on the core object's target. A missing semantic tree
            // factory ends the walk with an empty set.
            declarations = GetDeclarationsForDocumentFromSemanticTree(coreObject.GetTarget(), splDocument, out semanticTreeFactory);
            if (semanticTreeFactory == null)
                return dependents;

            foreach (IDeclaration declaration in declarations)
            {
                // ReferencedBy lists the symbols that use this declaration; each symbol's parent
                // declaration leads to the block containing that use.
                var symbols = declaration.ReferencedBy;
                if (symbols.Any())
                {
                    foreach (ISymbol symbol in symbols)
                    {
                        ICoreObject usedInBlock = GetBlockContainingDeclaration(semanticTreeFactory, symbol.ParentDeclaration);
                        if (usedInBlock != null)
                        {
                            // Blocks that yield no by-copy instance object are skipped.
                            var usedInBlockInstance =  GetInstanceObjectFromInstanceCoreObject(usedInBlock);
                            if (usedInBlockInstance != null)
                                dependents.Add(usedInBlockInstance);
                        }                        
                    }
                }
            }
            return dependents;
        }

                

        private static IInstanceObject GetInstanceObjectFromInstanceCoreObject(ICoreObject unusedInstanceCoreObject)
        {
            // Delegates to IecplLibraryTypeHelper and returns the by-copy instance object typed as
            // IInstanceObject.
            IInstanceObject instanceObject =  IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(unusedInstanceCoreObject);          

            return instanceObject;
        }

        public static string GetCommaSeparatedString(IEnumerable<string> items)
        {
            // Joins with a comma and a space: "A" and "B" give "A, B", and an empty sequence gives
            // an empty string.
            return String.Join(", ", items);
        }

        // Only return an instance object if it is a library type in the plc library
        public static IInstanceObject GetInstanceObjectForIdentIfRelevantForLibraryTypes(ICoreObject coreObject, TypeLibElementDependency ident)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");
            if (ident == null)
                throw new ArgumentNullException("ident");

            IInstanceObject instanceObject = null;
            // Idents not relevant for library types return null without their block being looked
            // at.
            bool identIsRelevantWithoutExclusionCheck = IsIdentRelevantForLibraryTypes(ident);
            if (identIsRelevantWithoutExclusionCheck)
            {
                ICoreObject unusedInstanceCoreObject = ident.GetBlock();
                // The block is used only when all of these hold: it exists, it is not a TRef, and
                // it is neither being deleted nor deleted. It must also have a different name from
                // coreObject, so an object never counts as depending on itself by name, and it
                // must have no IsDerivedFrom link.
                if ((unusedInstanceCoreObject != null) && (!unusedInstanceCoreObject.IsTRef && !unusedInstanceCoreObject.IsDeleting && (!unusedInstanceCoreObject.IsDeleted && unusedInstanceCoreObject.GetName() != coreObject.GetName())) && (unusedInstanceCoreObject.GetLinkedObject(CoreObject.IsDerivedFrom.Id ) == null))
                {
                    // The result can still be null when the block has no by-copy instance object.
                    instanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(unusedInstanceCoreObject);
                }
            }

            return instanceObject;
        }

        // Get all FB, FC , MFB idents in the type lib working object, checks if the ident name of the block are relevant for library types, and if they are exported as part of the library type            
        public static IList<TypeLibElementDependency> GetFbFcMfbIdents(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");

            // Results come in a fixed order: interface idents, then named value type document
            // idents, then call idents. The capacity of 4 is only an initial size.
            List<TypeLibElementDependency> result = new List<TypeLibElementDependency>(4);
            result.AddRange(GetInterfaceIdents(coreObject));
            result.AddRange(GetDocumentDependencies(coreObject));
            // For objects whose exact type is UserTypeData, call idents are not collected;
            // subtypes of it still get them.
            if (coreObject.IsExactTypeOf(UserTypeData.TypeId))
                return result;
            result.AddRange(GetCallIdents(coreObject));
            return result;
        }

        private static IEnumerable<TypeLibElementDependency> GetNamedValueTypeDocumentDependencies(ICoreObject coreObject,
            IEnumerable<IIdent> documentIdents)
        {
            // The resolver is used to skip named value types that resolve to system library
            // elements.
            ISystemLibraryElementsResolver systemLibraryElementsResolver = GetSystemLibraryElementsResolver(coreObject);

            List <TypeLibElementDependency> result = new List<TypeLibElementDependency>(4);
            foreach (IIdent identObj in documentIdents)
            {
                // Every ident is cast to INamedValueTypeIdent. GetDocumentDependencies passes only
                // idents requested by that type; any other ident would throw InvalidCastException.
                INamedValueTypeInternal uddt = ((INamedValueTypeIdent) identObj).GetNamedValueType() as INamedValueTypeInternal;
                ISystemLibraryElement systemLibElement = null;
                // An ident adds a dependency only when its named value type is an
                // INamedValueTypeInternal, has a document, and does not resolve to a system
                // library element.
                if (uddt != null && 
                    uddt.Document != null &&
                    !systemLibraryElementsResolver.TryResolveSystemLibraryElement(uddt, out systemLibElement))
                {
                    IWorkingContext workingContext = coreObject.GetWorkingContext();
                    ISplDocumentHandleService documentHandleService = workingContext.DlcResolver.Get<ISplDocumentHandleService>();
                    // The document's handle core object is looked up by document Id, and idents
                    // whose document has no handle are dropped.
                    ICoreObject typeCoreObject = documentHandleService.TryGetDocumentHandle(uddt.Document.Id);
                    if (typeCoreObject != null)
                        result.Add(new TypeLibElementDependency((INamedValueTypeIdent) identObj, typeCoreObject));
                }
            }

            return result;
        }

        // Get all identifiers in the FB/FC/MFB interface relevant for library types
        public static IEnumerable<TypeLibElementDependency> GetInterfaceIdents(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");
            
            return InterfaceModelHelper.EnumerateBlocksUsedInBlockInterfaceForTypeLib(coreObject);            
        }

        public static IEnumerable<TypeLibElementDependency> GetCallIdents(ICoreObject coreObject)
        {
            if (coreObject == null)
                throw new ArgumentNullException("coreObject");

            List<TypeLibElementDependency> result = new List<TypeLibElementDependency>(4);

            var identManager = IdentManagerUtilities.GetIdentManagerFor(coreObject);            
            // The ident manager is registered in ScanAllFullyBut2GOB mode only for the using
            // block. Both queries are materialized by AddRange inside it, because the OfType and
            // Select chains are lazy and would otherwise run after the registration is disposed.
            using (identManager.Register(IdentManagerRegisterMode.ScanAllFullyBut2GOB))
            {                
                IEnumerable<IIdent> enumerableAll = identManager.GetIdentsByType(typeof(ICodeBlockOperand),true /*also invalid idents*/);                                
                // From the code block operand idents, only those that are ITypeOperand are kept,
                // and each becomes a dependency through TypeLibElementDependency.Create.
                result.AddRange(enumerableAll.OfType<ITypeOperand>().Select<ITypeOperand, TypeLibElementDependency>(TypeLibElementDependency.Create));

                // Data type block idents, invalid ones included, are added after the code block
                // operands and filtered the same way.
                var dateBlocks = identManager.GetIdentsByType(typeof(IDataTypeBlock), true);                
                result.AddRange(dateBlocks.OfType<ITypeOperand>().Select<ITypeOperand, TypeLibElementDependency>(TypeLibElementDependency.Create));
            }
           
            return result;
        }

        private static IEnumerable<TypeLibElementDependency> GetDocumentDependencies(ICoreObject coreObject)
        {
            List<TypeLibElementDependency> result = new List<TypeLibElementDependency>(4);

            var ident = IdentManagerUtilities.GetIdentManagerFor(coreObject);
            // This uses the same registration scope as GetCallIdents.
            // GetNamedValueTypeDocumentDependencies enumerates the idents and returns a filled
            // list, so the scan finishes before the registration is disposed.
            using (ident.Register(IdentManagerRegisterMode.ScanAllFullyBut2GOB))
            {
                IEnumerable<IIdent> enumerableAll4 = ident.GetIdentsByType(typeof(INamedValueTypeIdent), true);        
                result.AddRange(GetNamedValueTypeDocumentDependencies(coreObject, enumerableAll4));
            }

            return result;
        }

        public static IEnumerable<IIdent> GetIdentsOfType(IIdentManager identManager,Type identType)
        {
            // The casts to object make these plain reference null checks that bypass any
            // overloaded == operator.
            if ((object)identManager == null)
                throw new ArgumentNullException(nameof(identManager));
            if ((object)identType == null)
                throw new ArgumentNullException(nameof(identType));

            // Delegates to GetIdentsOfTypeBase, passing false as the third argument.
            return GetIdentsOfTypeBase(identManager, identType, false);
        }    
    }
}
