/*
 * Finds or creates identifiers for named value types and for the named values declared inside
 * them. FindOrCreateNamedValueIdent checks the path and scope, resolves the type and value
 * declarations through SymbolLookup, and first searches the symbolic dictionary by key. On a miss
 * it finds or creates the parent type ident, builds temporary data and creates the value ident,
 * then links the two by an internal reference. Whether a cross-reference location is passed
 * decides the path: with one, idents get persistent ref ids, a NEW notification and an xref
 * database entry; without one, they get temporary ref ids and are added straight to the ident
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Broker.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.Signal;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    /// <summary>
    /// Builds idents on top of the shared base ident manager, dictionary facade and ref id
    /// providers that the base class exposes.
    /// </summary>
    [LogicalModule("NamedValueIdentsFactoryImpl", SubsystemKind.Internal)]
    internal class NamedValueIdentsFactoryImpl : IdentFactoryImplBase, INamedValueIdentsFactory
    {
        private readonly IIdentRepository m_IdentRepository;

        internal NamedValueIdentsFactoryImpl(BaseIdentFactory identFactory, IRefIdProvider persRefIdProvider, IRefIdProvider tempRefIdProvider) : base(identFactory, persRefIdProvider, tempRefIdProvider)
        {
            // The repository container is given delegates and members of the base ident manager,
            // so it works against the same dictionary facade, extraction interface and symbol key
            // factory as the lookups below.
            m_IdentRepository = IdentRepository.Create(() => new IdentRepositoryContainer(MyBaseIdentManager.Get, () => MyBaseIdentManager.IdentDictionaryFacade, MyBaseIdentManager.ExtractionInterface, MyBaseIdentManager.SymbolKeyFactory));
        }

        /// <summary>
        /// Looks the type up by its fully qualified name and returns any existing ident. Otherwise
        /// it derives the ident state, type and default value from the domain object and creates a
        /// new ident. The caller's location, if any, is recorded on the found or created ident.
        /// </summary>
        public INamedValueTypeIdent FindOrCreateNamedValueTypeIdent(CrossRefLocation? xRefLocation, INamedValueType namedValueType)
        {
            var fqn = NamespaceUtilities.GetFullyQualifiedName(namedValueType.Name, namedValueType.Namespace);

            var foundIdent = FindNamedValueTypeIdentAndAddLocation(xRefLocation, fqn);
            if (foundIdent != null)
            {
                return foundIdent;
            }

            // A location means the ident must persist and needs a persistent ref id; without one
            // the ident is temporary and takes an id from the temporary provider.
            var refId = xRefLocation.HasValue ? RefIdProviderPersIdents.GetNewRefId() : RefIdProviderTempIdents.GetNewRefId();
            var identState = IdentStates.Unscoped;
            // Unit access validation may replace the initial Unscoped state, but the cardinality
            // check below can override its result again.
            identState = MyBaseIdentManager.Context.UnitService.ValidateUnitAccess(namedValueType, identState);

            // This ImType is built from the type's own base type class, and only its Rid is passed
            // on; the declared operand type is built later from TypeClass.NamedValueType.
            var type = ImTypeFactory.CreateImTypeFromOperandType(namedValueType.Type.Value.TypeClass);
            var defaultValue = namedValueType.DefaultValue;
            var constantValue = IdentManagerInternalHelper.GetConstantValue(MyBaseIdentManager.ExtractionInterface, defaultValue.Value);
            var accessQualifier = ((Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects.INamedValueTypeInternal)namedValueType).AccessQualifier;
            // The cast to the internal interfaces assumes the domain objects implement them; a
            // different implementation would throw InvalidCastException here.
            var currentCardinality = ((IDefaultValueInfoInternal)defaultValue).Cardinality;

            // A default value without the Array flag forces OneDim whatever ValidateUnitAccess
            // returned. An array default keeps the validated state.
            if (!currentCardinality.HasFlag(Cardinality.Array))
            {
                identState = IdentStates.OneDim;
            }

            // Named value types are always created with global scope and failSafe false.
            return CreateNamedValueTypeIdent(xRefLocation, 
                                             fqn, 
                                             OperandScope.Global, 
                                             refId, 
                                             false, 
                                             identState, 
                                             TypeClass.NamedValueType, 
                                             type.Rid, 
                                             constantValue, 
                                             defaultValue.Source,
                                             accessQualifier);
        }

        /// <summary>
        /// Returns null on a miss. On a hit, a supplied location is added to the ident; without a
        /// location only its reference count is raised.
        /// </summary>
        private INamedValueTypeIdent FindNamedValueTypeIdentAndAddLocation(CrossRefLocation? xRefLocation, string fqn)
        {
            var key = MyBaseIdentManager.SymbolKeyFactory.CreateFromNamedValueType(fqn);
            // Extend mode is used when the caller brings a location, and SearchOnly when it does
            // not, matching the persistent and temporary creation paths.
            var mode = xRefLocation.HasValue ? IdentSearchMode.Extend : IdentSearchMode.SearchOnly;
            var foundIdent = MyBaseIdentManager.IdentDictionaryFacade.GetFromSymbolicDictionary(key, mode) as INamedValueTypeIdent;
            if (foundIdent != null)
            {
                if (xRefLocation.HasValue)
                {
                    foundIdent.AddLocation(xRefLocation.Value);
                }
                else
                {
                    foundIdent.AddReference();
                }
            }

            return foundIdent;
        }

        /// <summary>
        /// Assembles the temporary data in layers: ident data, then declared operand data, then the
        /// named-value-type specific data. It then hands the result to the public creation method.
        /// </summary>
        private INamedValueTypeIdent CreateNamedValueTypeIdent(CrossRefLocation? xRefLocation,
                                                               string fqn, 
                                                               OperandScope scope, 
                                                               int refId, 
                                                               bool failSafe, 
                                                               IdentStates identState, 
                                                               TypeClass type, 
                                                               uint typeRId, 
                                                               IInitInfo defaultValue,
                                                               string sourceDefaultValue,
                                                               Siemens.Automation.DomainModel.UnitElementAccess accessQualifier)
        {
            var tempIdentData = IdentModelDataProvider.CreateTempIdentData(fqn, scope, refId, failSafe, identState);
            if (xRefLocation.HasValue)
            {
                // The single location becomes the list that
                // CreateNamedValueTypeIdentFromExistingData checks and whose first entry it writes
                // to the xref database.
                tempIdentData.XRefLocationsEnumerable = new List<CrossRefLocation> { xRefLocation.Value };
            }

            IImType declaredImType = ImTypeFactory.CreateImTypeFromOperandType(type);
            // The bit size comes from the declared ImType, so it follows whatever size the type
            // factory assigns to the given type class.
            TempOperandData tempDeclaredTypeData = IdentModelDataProvider.CreateTempOperandData(declaredImType, null, (uint)declaredImType.BitSize, tempIdentData);

            var tempNamedValueTypeIdentData = IdentModelDataProvider.CreateTempNamedValueTypeIdentData(typeRId, defaultValue, sourceDefaultValue, accessQualifier, tempDeclaredTypeData);

            // Persistence is tied to having a location, so the precondition check in the creation
            // method always passes on this path.
            var mustCreatePersistentIdent = xRefLocation.HasValue;
            return CreateNamedValueTypeIdentFromExistingData(mustCreatePersistentIdent, tempNamedValueTypeIdentData);
        }

        /// <summary>
        /// Public entry for callers that already hold temporary data. Persistent creation throws
        /// ArgumentException when the data has no location, and only the first location is written
        /// to the xref database. A temporary ident is only added to the dictionary facade and
        /// raises no notification.
        /// </summary>
        public INamedValueTypeIdent CreateNamedValueTypeIdentFromExistingData(bool createPersistentIdent, TempNamedValueTypeIdentData tempNamedValueTypeIdentData)
        {
            if (createPersistentIdent && !tempNamedValueTypeIdentData.XRefLocationsEnumerable.Any())
            {
                throw new ArgumentException("cannot create persistent NamedValueTypeIdent without any XRefLocation");
            }

            var ident = new NamedValueTypeIdent(tempNamedValueTypeIdentData);

            // The manager is set before the ident is handed to the event dispatcher or the
            // dictionary, so both see a fully attached ident.
            ident.SetIdentManager(MyBaseIdentManager);

            if (createPersistentIdent)
            {
                // The dispatcher returned for the NEW notification is appended to the active
                // dispatcher rather than raised on its own.
                IIdentEventDispatcher dispatcher = MyIdentManager.OnIdentCreated(NotificationType.NEW, ident);
                MyIdentManager.ActiveEventDispatcher.AppendEvents(dispatcher);
                ident.AddLocationToXrefDataBase(tempNamedValueTypeIdentData.XRefLocationsEnumerable.First());
            }
            else
            {
                IdentDictionaryFacade.Add(ident);
            }

            return ident;
        }

        /// <summary>
        /// Validates the request, then reuses an existing ident or builds a new one. The state,
        /// scope and type of a new ident depend on how far symbol lookup resolved the type and the
        /// value.
        /// </summary>
        public INamedValueIdent FindOrCreateNamedValueIdent(CrossRefLocation? xRefLocation, PathElement[] nvtStructurePath, string namedValueName, OperandScope scope)
        {
            // The path must name the type directly: any indexed or dereferenced element is
            // rejected with ArgumentException before lookup.
            if (nvtStructurePath.Any(pathElement => pathElement.Indices != null && pathElement.Indices.Any()))
            {
                throw new ArgumentException("Path elements must not contain indices");
            }

            if (nvtStructurePath.Any(pathElement => pathElement.DerefFlagsValue != DerefFlags.None))
            {
                throw new ArgumentException("DerefFlagsValue must not be be set");
            }

            // Only Local and Global are accepted; every other OperandScope value throws.
            if (scope != OperandScope.Local && scope != OperandScope.Global)
            {
                throw new ArgumentException($"{nameof(scope)} {scope} is not allowed");
            }

           var (namedValueTypeBusinessLogic, namedValueBusinessLogic, signalFound) = LookupNamedValueAndParentType(nvtStructurePath, namedValueName, scope);
            var namedValueType = namedValueTypeBusinessLogic;
            var namedValue = namedValueBusinessLogic;

            // An unresolved type falls back to the raw path text. For example, path elements
            // "Colors" and "Basic" give "Colors.Basic", which then serves as the dictionary key
            // part and the stored type name.
            var namedValueTypeName = namedValueType != null ? NamespaceUtilities.GetFullyQualifiedName(namedValueType.Name, namedValueType.Namespace) : nvtStructurePath.Select(a => a.Element).Join('.'.ToString());

            // A found ident is returned as it stands; the state and scope logic below applies only
            // to newly created idents.
            var foundIdent = FindNamedValueIdentAndAddLocation(xRefLocation, namedValueTypeName, namedValueName, scope);

            if (foundIdent != null)
            {
                return foundIdent;
            }

            // ScopingFailsafe is the starting state used when nothing resolves.
            var identState = IdentStates.ScopingFailsafe;

            var scopeOfIdent = scope;
            // A resolved named value is global whatever scope the caller asked for; unresolved
            // values keep the requested Local or Global scope.
            if (namedValue != null)
            {
                scopeOfIdent = OperandScope.Global;
            }

            // An ambiguous declaration found during lookup adds the WarnOnly flag to the current
            // state.
            if (signalFound)
            {
                identState |= IdentStates.WarnOnly;
            }

            INamedValueTypeIdent namedValueTypeIdent = null;
            if (namedValueType != null)
            {
                if (namedValue != null)
                {
                    // When both resolve, the state is replaced entirely. For example, a value
                    // whose data type differs from the type's base type class gives OneDim, and
                    // matching classes give Unscoped.
                    identState = namedValue.Value.DataType != namedValueType.Type.Value.TypeClass ? IdentStates.OneDim : IdentStates.Unscoped;
                }

                // The parent type ident is found or created with the same location, so it gets the
                // same persistence as the value ident.
                namedValueTypeIdent = this.FindOrCreateNamedValueTypeIdent(xRefLocation, namedValueType);
            }

            // Unknown is only a fallback: CreateNewNamedValueIdent replaces it with the constant's
            // data type when the value resolved.
            var typeClass = namedValueType == null ? TypeClass.Unknown : namedValueType.Type.Value.TypeClass;

            // If the type ident carries ObjReference, LibReference or TechReference, that state
            // replaces everything computed above.
            identState = (namedValueTypeIdent != null && namedValueTypeIdent.IdentState == IdentStates.ObjReference) 
                         || (namedValueTypeIdent != null && namedValueTypeIdent.IdentState == IdentStates.LibReference) 
                         || (namedValueTypeIdent != null && namedValueTypeIdent.IdentState == IdentStates.TechReference)
                         ? namedValueTypeIdent.IdentState 
                         : identState;

            var refId = xRefLocation.HasValue ? RefIdProviderPersIdents.GetNewRefId() : RefIdProviderTempIdents.GetNewRefId();
            // Without a type ident the stored type ref id is 0. After creation the type ident,
            // when it is an Ident, records the new value ident's ref id as an internal reference.
            foundIdent = CreateNewNamedValueIdent(xRefLocation,
                                                  namedValueName,
                                                  refId,
                                                  namedValueTypeName,
                                                  namedValueTypeIdent != null ? namedValueTypeIdent.RefId : 0,
                                                  namedValue,
                                                  typeClass,
                                                  identState,
                                                  scopeOfIdent);

            (namedValueTypeIdent as Ident)?.AddInternalReference(foundIdent.RefId);
            return foundIdent;
        }

        /// <summary>
        /// The key combines the type name and the value name. A global request on a local ident
        /// promotes it to global; a global ident is never demoted to local by a local request. A
        /// location is recorded both on the ident and in the xref database.
        /// </summary>
        private INamedValueIdent FindNamedValueIdentAndAddLocation(CrossRefLocation? xRefLocation, string nvtFqn, string namedValueName, OperandScope scope)
        {
            var key = MyBaseIdentManager.SymbolKeyFactory.CreateFromNamedValue(nvtFqn, namedValueName);
            var mode = xRefLocation.HasValue ? IdentSearchMode.Extend : IdentSearchMode.SearchOnly;
            var foundIdent = MyBaseIdentManager.IdentDictionaryFacade.GetFromSymbolicDictionary(key, mode) as NamedValueIdent;
            if (foundIdent == null)
            {
                return null;
            }

            if (scope == OperandScope.Global && foundIdent.Scope != scope)
            {
                foundIdent.Scope = scope;
                // trigger notification so that fbd/sclp editor can adapt to symbol interface changes (like local/global)
                MyIdentManager.ActiveEventDispatcher.AddChangedIdent(foundIdent, NotificationType.NEW, IdentChangeTypes.TypeChanged);
            }

            if (xRefLocation.HasValue)
            {
                foundIdent.AddLocation(xRefLocation.Value);
                foundIdent.AddLocationToXrefDataBase(xRefLocation.Value);
            }
            else
            {
                foundIdent.AddReference();
            }

            return foundIdent;
        }

        /// <summary>
        /// Resolves the type first and stops there when it fails; only a resolved type leads to a
        /// value lookup. The flag reports whether the failing lookup, at either level, hit an
        /// ambiguous declaration.
        /// </summary>
        private (INamedValueType namedValueType, INamedValue namedValue, bool signalFound) LookupNamedValueAndParentType(Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] nvtStructurePath, 
                                                                                                                         string namedValueName, 
                                                                                                                         Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope)
        {
            SymbolLookup symbolLookup = new(MyBaseIdentManager.ExternalContext.ContextObject);
            // Lookups are scoped by the context object's scope path for the requested scope, so
            // the same path can resolve differently for Local and Global.
            string[] scopeOfContextObject = IdentManagerInternalHelper.GetScopeOfContextObject(MyBaseIdentManager.ExternalContext, scope);

            var (namedValueType, signalFound) = LookupNamedValueTypeOnly(nvtStructurePath, scope, symbolLookup, scopeOfContextObject);

            if (namedValueType == null)
            {
                return (null, null, signalFound);
            }

            // The value is looked up as one more path element below the type. For example, path
            // "Colors" and name "Red" searches for "Colors.Red".
            var namedValueLookupResult = symbolLookup.FindSymbol(scopeOfContextObject, nvtStructurePath.Append(new PathElement(namedValueName)).ToArray(), scope);

            // A structured result or a declaration of any other kind counts as not found, just
            // like a failed lookup.
            if (!namedValueLookupResult.Success || namedValueLookupResult.IsStructured || namedValueLookupResult.Declaration.Kind != DeclarationKind.NamedValue)
            {
                var namedValueSignalFound = namedValueLookupResult.Declaration is IAmbiguousDeclaration;
                return (namedValueType, null, namedValueSignalFound);
            }

            return (namedValueType, symbolLookup.GetBusinessLogic<INamedValue>((INamedValueDeclaration)namedValueLookupResult.Declaration), false);
        }

        /// <summary>
        /// Accepts a result only when it succeeds, is not structured and is a NamedValueType
        /// declaration. Otherwise it returns null with the ambiguity flag.
        /// </summary>
        private static (INamedValueType namedValueType, bool signalFound) LookupNamedValueTypeOnly(Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory.PathElement[] nvtStructurePath, 
                                                                                                   Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope scope, 
                                                                                                   Siemens.Welrator.Lang.IdentManager.DOL.Utilities.SymbolLookup symbolLookup, 
                                                                                                   string[] scopeOfContextObject)
        {
            var namedValueTypeLookupResult = symbolLookup.FindSymbol(scopeOfContextObject, nvtStructurePath.ToArray(), scope);

            if (!namedValueTypeLookupResult.Success || namedValueTypeLookupResult.IsStructured || namedValueTypeLookupResult.Declaration.Kind != DeclarationKind.NamedValueType)
            {
                var namedValueTypeSignalFound = namedValueTypeLookupResult.Declaration is IAmbiguousDeclaration;
                return (null, namedValueTypeSignalFound);
            }

            return (symbolLookup.GetBusinessLogic<INamedValueType>((INamedValueTypeDeclaration)namedValueTypeLookupResult.Declaration), false);
        }

        /// <summary>
        /// Builds the temporary constant data for a value ident and creates it. Persistence again
        /// follows the presence of a location.
        /// </summary>
        private INamedValueIdent CreateNewNamedValueIdent(CrossRefLocation? xRefLocation,
                                                          string namedValueName, 
                                                          int refId, 
                                                          string namedValueTypeName, 
                                                          int namedValueTypeRefID, 
                                                          INamedValue namedValue, 
                                                          TypeClass typeClass, 
                                                          IdentStates identState, 
                                                          OperandScope scope)
        {
            // An empty list is passed for the ident's utic collection.
            var utic = new List<int>();

            // At most one location is supplied, either the caller's location or none.
            var locations = xRefLocation.HasValue ? new CrossRefLocation[] { xRefLocation.Value } : Enumerable.Empty<CrossRefLocation>();

            var constantValue = IdentManagerInternalHelper.GetConstantValue(MyBaseIdentManager.ExtractionInterface, namedValue?.Value);
            // A resolved value's constant data type takes precedence over the type class passed
            // in; an unresolved value keeps that type class, usually Unknown.
            if (namedValue != null)
            {
                typeClass = constantValue.DataType;
            }

            var constantValueType = ImTypeFactory.CreateImTypeFromOperandType(typeClass);
            // The bit size is derived from the final type class through its width, so it matches
            // the constant's data type when the value resolved.
            var typeWidth = (typeClass).TypeToWidth().WidthToBitsize();                  

            // A resolved value supplies its declared name; otherwise the caller's name is stored.
            var tempIdentData = IdentModelDataProvider.CreateTempIdentData(namedValue?.Name ?? namedValueName,
                                                                           scope,
                                                                           refId,
                                                                           false,
                                                                           utic,
                                                                           identState,
                                                                           locations);

            var declaredTypeData = IdentModelDataProvider.CreateTempOperandData(constantValueType,
                                                                                dataTypeReference: null,
                                                                                bitSize: typeWidth,
                                                                                tempIdentData: tempIdentData);

            // The raw source text of the value is stored as the string value, or an empty string
            // when the value did not resolve.
            var tempConstantData = IdentModelDataProvider.CreateTempConstantData(constantValue,
                                                                                 stringValue: namedValue?.Value.RawString ?? string.Empty,
                                                                                 isSymbolic: false,
                                                                                 formatFlags: FormatFlags.None,
                                                                                 tempOperandData: declaredTypeData);

            var tempNamedValueIdentData = IdentModelDataProvider.CreateTempNamedValueConstantData(namedValueTypeName,
                                                                                                  namedValueTypeRefID,
                                                                                                  tempConstantData);

            var mustCreatePersistentIdent = xRefLocation.HasValue;
            return CreateNamedValueIdentFromExistingData(mustCreatePersistentIdent, tempNamedValueIdentData);
        }

        /// <summary>
        /// Mirrors CreateNamedValueTypeIdentFromExistingData for value idents. Persistent creation
        /// requires a location, queues a NEW notification and records only the first location in
        /// the xref database; temporary idents are only added to the dictionary facade.
        /// </summary>
        public INamedValueIdent CreateNamedValueIdentFromExistingData(bool createPersistentIdent, TempNamedValueConstantData tempNamedValueIdentData)
        {
            if (createPersistentIdent && !tempNamedValueIdentData.XRefLocationsEnumerable.Any())
            {
                throw new ArgumentException("cannot create persistent NamedValueTypeIdent without any XRefLocation");
            }

            // The manager is attached before notification or dictionary insertion, as in the type
            // ident path.
            var ident = new NamedValueIdent(tempNamedValueIdentData);
            ident.SetIdentManager(MyBaseIdentManager);

            if (createPersistentIdent)
            {
                IIdentEventDispatcher dispatcher = MyIdentManager.OnIdentCreated(NotificationType.NEW, ident);
                MyIdentManager.ActiveEventDispatcher.AppendEvents(dispatcher);
                ident.AddLocationToXrefDataBase(tempNamedValueIdentData.XRefLocationsEnumerable.First());
            }
            else
            {
                IdentDictionaryFacade.Add(ident);
            }

            return ident;
        }
    }
}
