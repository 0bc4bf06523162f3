/*
 * Extension methods over core objects, IECPL objects, datablock kinds and block classes. They read
 * block attributes, classify objects by type, and follow the relations between datablocks and the
 * blocks they were generated from. Most lookups go through attribute sets, linked objects, or
 * services found through the working context or the facade singletons. GetSourceBlockOfIDB maps a
 * datablock kind to a relation and an expected block class and passes both to the private
 * GetSource. GetSourceOfIDB and EnumerateIDBs walk the same relations without that class check.
 * The remaining helpers cover expando attributes, fingerprint invalidation, and deciding whether
 * an object denotes the same block.
 */
namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   using Siemens.Automation.Basics;
   using Siemens.Automation.Basics.DataBinding;
   using Siemens.Automation.ObjectFrame;
   using static Siemens.Automation.ObjectFrame.Extensions.CoreObjectExtensions;
   using Siemens.Automation.ObjectFrame.Meta;
   using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
   using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
   using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
   using Siemens.Welrator.Lang.Model.Blocks;
   using Siemens.Welrator.Lang.Model.OOP;
   using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
   using Siemens.Welrator.Lang.Toolbox;
   using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
   using Siemens.Welrator.PlcLanguages.BlockLogic;
   using Siemens.Welrator.PlcLanguages.Fingerprints;
   using Siemens.Welrator.PlcLanguages.LibraryTypes;
   using Siemens.Welrator.PlcLanguages.PLInterface;
   using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
   using Siemens.Automation.DomainModel;


   using IIdentManager = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal;
   using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
   using Mnemonic = Siemens.Automation.DomainModel.Mnemonic;
   using System.Collections;
   using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
   using DatablockType = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

   /// <summary>
   /// Static holder for the extensions with no fields, so each result depends only on the arguments
   /// and on the services and attribute sets queried.
   /// </summary>
   public static class IEPCLExtensions
   {
      /// <summary>
      /// Whether the object stands in a project library: the library root of its context says
      /// Project (as the entity names read it); no root, or no library attributes, is false.
      /// </summary>
      public static bool IsInProjectLibrary(this ICoreObject coreObject)
      {
         // Each step is null-conditional, so a null object or a null context flows through as null
         // instead of throwing.
         var libraryRootObject = coreObject?.Context?.RootObjects["Library"];
         var libAttributes = (ICoreLibAttributes)libraryRootObject?.GetAttributeSet(typeof(ICoreLibAttributes), false);
         // Comparing the nullable library type with the enum gives false when the attributes are
         // null, so only a resolved Project library type returns true.
         return libAttributes?.LibraryType == CoreLibraryRootType.Project;
      }

      public static int GetBlockNumber(this ICoreObject block)
      {
         if (block == null)
            throw new System.ArgumentNullException(nameof(block));
         // Reads the number from the general block source data attribute set; a null block is
         // rejected before the lookup instead of failing inside it.
         return block.GetAttributeSet<IGeneralBlockSourceData>().Number;
      }

      public static BlockClass GetBlockType(this ICoreObject block)
      {
         if (block == null)
            throw new System.ArgumentNullException(nameof(block));
         // The stored block type is converted with ToBlockClass into the type-system BlockClass,
         // the enum the classification helpers below test against.
         return block.GetAttributeSet<IGeneralBlockSourceData>().BlockType.ToBlockClass();
      }

      public static ProgrammingLanguage GetBlockLanguage(this ICoreObject block)
      {
         if (block == null)
            throw new System.ArgumentNullException(nameof(block));
         // Unlike the two methods above, the attribute set is fetched with TryGetAttributeSet and
         // cast, and the stored language is converted into the block-handling ProgrammingLanguage
         // that IsCpuDb compares.
         return ((IGeneralBlockSourceData)block.TryGetAttributeSet(typeof(IGeneralBlockSourceData))).BlockLanguage.ToBlockHandlingLanguage();
      }

      /// <summary>
      /// Builds a runtime id. A library element with a library root part takes the stored BlockRID
      /// of that root data. Every other block, including a library element without a root part,
      /// gets an id assembled from its block type and number.
      /// </summary>
      public static Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2 GetRid(this ICoreObject block)
      {
         if (block == null)
            throw new System.ArgumentNullException(nameof(block));
         // Computed once, this flag picks the branch and is also passed into the fallback id as
         // its library flag.
         var isLibBlock = block.IsLibElement();
         if (isLibBlock)
         {
            var libPart = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetLibraryRootPart(block);

            if (libPart != null)
            {
               var blockSourceData = Siemens.Welrator.Lang.PLInternal.BlockInterface.InterfaceModelHelper.GetRootData(libPart);
               return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(blockSourceData.BlockRID);
            }
         }

         var blockInfo = block.GetAttributeSet<IGeneralBlockSourceData>();
         // The explicit cast narrows the int block number to the ushort that the id constructor
         // takes.
         var number = (ushort)blockInfo.Number;
         // The zero, the false and the default RefToKind are fixed for this fallback; only the
         // block type, the number and the library flag vary between blocks.
         return new Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId.RId2(blockInfo.BlockType, 0, number, false, isLibBlock,
            default(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.RefToKind));
      }

      /// <summary>
      /// Returns true if the given coreObject is a library element or copy.
      /// </summary>
      public static bool IsLibElement(this ICoreObject block)
      {
         if (block == null)
            throw new System.ArgumentNullException(nameof(block));

         // The type attributes are read without a null check, and the comparison below is the
         // whole test. Any non-empty type object id counts, so library elements and their copies
         // are treated alike.
         var typeAttributes = block.GetAttributeSet<ICoreTypeObjectAttributes>();
         return typeAttributes.TypeObjectId != Guid.Empty; // I.e. this block has a "TypeFrom" relation
      }

      /// <summary>
      /// Ausgabe der IecplDlcLocater Instanz für das aktuelle Arbeitskontext.
      /// </summary>
      /// <param name="contextBoundObject">Das um Kontexstinformationen erweiterte Objekt.</param>
      public static DlcLocater DlcLocater(this VELVOTROInfo contextBoundObject)
      {
         if (contextBoundObject == null)
            throw new ArgumentNullException(nameof(contextBoundObject));

         // The working-context provider comes from the controller target, not from the info object
         // itself, and each call creates a new locater.
         return new DlcLocater(contextBoundObject.ControllerTarget.GetService<IWorkingContextProvider>());
      }


      /// <summary>
      /// Ausgabe der IecplDlcLocater Instanz für das aktuelle Arbeitskontext.
      /// </summary>
      /// <param name="contextBoundObject">Das um Kontexstinformationen erweiterte Objekt.</param>
      public static DlcLocater DlcLocater(this IIECPLObject contextBoundObject)
      {
         if (contextBoundObject == null)
            throw new ArgumentNullException(nameof(contextBoundObject));

         // Here the provider is taken directly from the object's own services; each call again
         // creates a fresh locater.
         return new DlcLocater(contextBoundObject.GetService<IWorkingContextProvider>());
      }

      /// <summary>
      /// Abfragen des WorkingContext des übergebenen IIECPLObject.
      /// </summary>
      /// <param name="contextBoundObject"></param>
      /// <returns>Der WorkingContext an diesem IIECPLObject gebunden.</returns>
      public static IWorkingContext GetWorkingContext(this IIECPLObject contextBoundObject)
      {
         // Goes through the IIECPLObject overload of DlcLocater, so a null argument raises
         // ArgumentNullException there.
         return contextBoundObject.DlcLocater().WorkingContext;
      }

      /// <summary>
      /// Versucht die zeitweili REserveriung eines Propertyadapters der zum uebergebene iecplObject gehoert.
      /// </summary>
      /// <param name="iecplObject">iecplObject fuer das der PropertyAdapter gesucht wird.</param>
      /// <param name="name">Name des Properties.</param>
      /// <returns>Zeitweilig reservierter PropertyAdapter. Wenn das Property nicht existert wird null retourniert.</returns>
      public static IPropertyAdapter TryGetPropertyAdapter(this IIECPLObject iecplObject, string name)
      {
         // A null object and an object without a property container both give null, the same
         // result as for an unknown property name.
         if (iecplObject == null)
            return null;

         var block = iecplObject.GetLanguageService<IIecplPropertyContainer>();
         if (block == null)
            return null;

         // The lookup by name is left entirely to the container's TryGetAdapter.
         return block.TryGetAdapter(name);
      }

      /// <summary>
      /// Gets the current mnemonic used in the specified IECPL configuration.
      /// </summary>
      /// <param name="workingContext">The IECPL configuration.</param>
      /// <returns>Gets the current mnemonic..</returns>
      public static Mnemonic GetCurrentMnemonic(this IWorkingContext workingContext)
      {
         // The parser utilities are a common service of the working context, resolved through the
         // facade singleton. The mnemonic is read from that service on every call and not cached.
         var commonService = WorkingContextExtensionFacade.Instance.GetCommonService<IParserUtilities>(workingContext);
         return commonService.CurrentMnemonic;
      }

      public static ISplSwUnit GetContainingUnit(this ICoreObject coreObject)
      {
         // The unit manager is looked up for the object's target; with a null object the null
         // target is passed on, and a missing manager makes the result null.
         var unitManager = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitManager>(coreObject?.GetTarget());

         return unitManager?.GetContainingUnit(coreObject);
      }

      /// <summary>
      /// The == true comparison turns the null produced for a null object into false.
      /// </summary>
      public static bool IsOnlineObject(this ICoreObject co) => co?.IsTypeOf(OnlineObjectData.FullName) == true;

      /// <summary>
      /// Finds the block a datablock was generated from and, by default, requires the class that
      /// matches the datablock kind. For example, a GlobalSfb datablock is resolved over
      /// IsGeneratedFrom and accepted only if its source is an SFunctionBlock.
      /// </summary>
      public static ICoreObject GetSourceBlockOfIDB(this ICoreObject block, bool validateBlockType = true, bool resolveTemporary = false)
      {
         // Invalid objects, and objects without datablock source data, give null rather than an
         // exception.
         if (!CoreExtensionFacade.Instance.IsValidObject(block))
            return null;

         var idbData = block.GetAttributeSet<IGeneralDataBlockSourceData>(false);

         if (idbData == null)
            return null;

         switch (idbData.Type.ToBlockHandlingDatablockType())
         {
            // Global FB-style kinds follow IsGeneratedFrom and expect the function block class of
            // the same family.
            case DatablockType.GlobalFb:
               return GetSource(block, DataBlockData.IsGeneratedFrom, validateBlockType, resolveTemporary, BlockClass.FunctionBlock);
            case DatablockType.GlobalSfb:
               return GetSource(block, DataBlockData.IsGeneratedFrom, validateBlockType, resolveTemporary, BlockClass.SFunctionBlock);
            case DatablockType.GlobalIFb:
               return GetSource(block, DataBlockData.IsGeneratedFrom, validateBlockType, resolveTemporary, BlockClass.IFunctionBlock);

            // Instance kinds follow GeneratedFromMaster and expect a type-like source: DataType
            // for InstanceDb, ProcessType for InstanceSfb, FunctionBlockTemplate for InstanceSfc.
            case DatablockType.InstanceDb:
               return GetSource(block, DataBlockData.GeneratedFromMaster, validateBlockType, resolveTemporary, BlockClass.DataType);
            case DatablockType.InstanceSfb:
               return GetSource(block, DataBlockData.GeneratedFromMaster, validateBlockType, resolveTemporary, BlockClass.ProcessType);
            case DatablockType.InstanceSfc:
               return GetSource(block, DataBlockData.GeneratedFromMaster, validateBlockType, resolveTemporary, BlockClass.FunctionBlockTemplate);

            // Any kind not listed, such as GlobalDb or ArrayDb, has no source here and gives null.
            default:
               return null;
         }
      }

      /// <summary>
      /// Resolves an ident to the external type of the global member it accesses. A reference
      /// operand is first dereferenced through its ident manager by its ReferenceOperandRefId.
      /// </summary>
      public static ICoreObject GetSourceBlockFromGlobalDb(this IIdent ident)
      {
         var globalAccess = ident as IGlobalAccess;
         var referenceOperand = ident as IReferenceOperand;

         if (globalAccess == null && referenceOperand == null)
            return null;

         // When the ident is both kinds, the referenced target replaces the direct global access.
         // A target that is not a global access ends the search with null.
         if(referenceOperand != null)
         {
            globalAccess = referenceOperand.IdentManager.Get(referenceOperand.ReferenceOperandRefId) as IGlobalAccess;
            if (globalAccess == null)
               return null;
         }

         var member = globalAccess.GetMember();
         // A missing member gives null; otherwise the member's type data supplies the core object
         // of its external type.
         return member?.TypeData.GetExternalType();
      }

      /// <summary>
      /// None is excluded first. Every other kind except GlobalDb and ArrayDb counts as an
      /// instance, so GlobalFb is an instance here even though its source relation differs from
      /// InstanceDb.
      /// </summary>
      public static bool IsInstance(this DatablockType datablockType)
      {
         if (datablockType == DatablockType.None)
            return false;

         return !datablockType.IsSharedDB() && !datablockType.IsArrayDB();
      }

      public static bool IsArrayDB(this DatablockType datablockType) => datablockType == DatablockType.ArrayDb;

      public static bool IsSharedDB(this DatablockType datablockType) => datablockType == DatablockType.GlobalDb;

      /// <summary>
      /// Maps datablock kinds to the relation that links them to their source, with the same
      /// grouping as GetSourceBlockOfIDB.
      /// </summary>
      public static RelationId GetSourceRelationId(this DatablockType datablockType, bool throwOnError = true)
      {
         switch (datablockType)
         {
            case DatablockType.GlobalFb:
            case DatablockType.GlobalSfb:
            case DatablockType.GlobalIFb:
               return DataBlockData.IsGeneratedFrom;

            case DatablockType.InstanceDb:
            case DatablockType.InstanceSfc:
            case DatablockType.InstanceSfb:
               return DataBlockData.GeneratedFromMaster;
         }

         // Kinds without a source, such as None, GlobalDb or ArrayDb, throw by default. With
         // throwOnError false the default RelationId comes back, and callers must read it as no
         // relation.
         if (throwOnError)
            throw new NotSupportedException("no source relation for DatablockType." + datablockType.ToString());

         return default(RelationId);
      }

      /// <summary>
      /// Follows one relation from the datablock. With validation on, the result must be a valid
      /// object whose IECPL block type equals bt. With validation off, whatever is linked, null
      /// included, is returned unchanged.
      /// </summary>
      private static ICoreObject GetSource(ICoreObject block, RelationId relation, bool validateBlockType, bool resolveTemporary, BlockClass bt)
      {
         var source = block.GetLinkedObject(relation);

         if (validateBlockType)
         {
            // A source that is not (yet) a valid object, such as a temporary one, is returned as linked when asked
            // to resolve it.
            if (!CoreExtensionFacade.Instance.IsValidObject(source))
               return resolveTemporary ? source : null;

            // The block type reported by the source's IECPL object is compared, so a source of
            // another class, such as a Function linked to a GlobalFb datablock, is rejected.
            if (source.GetIECPLObject().Blocktype != bt)
               return null;
         }

         return source;
      }

      #region IDB <-> Source Relations

      /// <summary>
      /// Liefert den Block, aus dem der übergebene Datenbaustein generiert wurde, oder null.
      /// </summary>
      public static ICoreObject GetSourceOfIDB(this ICoreObject datablock)
      {
         // Only objects of the datablock type are considered; anything else, null included, gives
         // null.
         if (!datablock.IsDataBlockData())
            return null;

         // IsGeneratedFrom is tried first, and GeneratedFromMaster only when that link is empty.
         // Unlike GetSourceBlockOfIDB, neither the datablock kind nor the source's class is
         // checked.
         return datablock.GetLinkedObject(DataBlockData.IsGeneratedFrom) ?? datablock.GetLinkedObject(DataBlockData.GeneratedFromMaster);
      }

      /// <summary>
      /// Any datablock with either generating link counts as an instance, whatever its
      /// DatablockType says.
      /// </summary>
      public static bool IsInstanceDB(this ICoreObject datablock) => datablock.GetSourceOfIDB() != null;

      /// <summary>
      /// Liefert alle IDBs die sich direkt aus diesem Block generieren,
      /// wenn der übergbene Block kein Codeblock, OOP-Klasse, Technologiedatentypbasierend, Funktion ist, so wird eine leere Enumeration zurückgeliefert
      /// </summary>
      public static IEnumerable<IDataBlock> EnumerateIDBs(this ICoreObject block)
      {
         if (block == null)
            throw new ArgumentNullException(nameof(block));

         var typeInfo = block.GetObjectType();

         RelationId relationId;
         // Code blocks and classes list their datablocks over the code block relation, while data
         // types, system data types and function block templates use the data type relation.
         if (typeInfo.IsTypeOf(CodeBlockData.FullName) ||
             typeInfo.IsTypeOf(ClassData.FullName))
         {
            relationId = CodeBlockData.GeneratedByThis;
         }
         else if (typeInfo.IsTypeOf(DataTypeData.FullName) ||
                  typeInfo.Id == SystemDatatypeData.TypeId ||
                  typeInfo.Id == FunctionBlockTemplateData.TypeId)
         {
            relationId = DataTypeData.GeneratedByThis;
         }
         else
         {
            // Objects of any other type give an empty sequence, never null.
            return Enumerable.Empty<IDataBlock>();
         }

         // The query is lazy and runs only when enumerated; Cast requires each converted object to
         // be an IDataBlock.
         return block.EnumerateLinkedObjects(relationId).ToIECPLObject().Cast<IDataBlock>();
      }

      /// <summary>
      /// Returns true when the given datablock is a CPU-DB
      /// </summary>
      public static bool IsCpuDb(this IIECPLObject iecplObject)
      {
         if (iecplObject == null)
            throw new ArgumentNullException(nameof(iecplObject));

         // Objects that are not datablocks give false rather than an exception.
         var db = iecplObject as IDataBlock;
         if (db == null)
            return false;

         var lang = db.Language;
         // Only the plain DB and ARRAY_DB languages make a datablock a CPU-DB here.
         return lang == ProgrammingLanguage.DB ||
                lang == ProgrammingLanguage.ARRAY_DB;
      }

      /// <summary>
      /// Defines a specialized version of generic IIdentManager GetIdentsByType method with predefined true value for the common <paramref name="deep"/> parameter.
      /// </summary>
      /// <typeparam name="T">A T.</typeparam>
      /// <param name="identManager">The identifier manager.</param>
      /// <returns>The ident as an enumerable.</returns>
      public static IEnumerable<T> EnumerateIdents<T>(this IIdentManager identManager)
      {
         if (identManager == null)
            throw new ArgumentNullException(nameof(identManager));

         var type = typeof(T);
         // Deep search is chosen only for ITypeOperand, ISimaticStorage, IOperand and IIdent; any
         // other T is searched with deep false. For example, EnumerateIdents<IOperand> searches
         // deep, while a type outside the list does not.
         var deep = type == typeof(ITypeOperand) || type == typeof(ISimaticStorage) || type == typeof(IOperand) || type == typeof(IIdent);
         return identManager.GetIdentsByType(type, deep).Cast<T>();
      }
      #endregion

      public static IEnumerable<IIECPLObject> ToIECPLObject(this IEnumerable<ICoreObject> data)
      {
         // Lazy projection; each element is converted only when the result is enumerated.
         return data.Select(a => a.GetIECPLObject());
      }

      public static IEnumerable<ICoreObject> OnlyCodeBlockData(this IEnumerable<ICoreObject> data)
      {
         return data.Where(IsCodeBlockData);
      }

      /// <summary>
      /// An exact test by type id, in contrast to IsDataBlockData and IsFolder, which test with
      /// IsTypeOf on the full name.
      /// </summary>
      public static bool IsCodeBlockData(this ICoreObject block) =>
         block != null && block.IsExactTypeOf(CodeBlockData.TypeId);

      public static bool IsDataBlockData(this ICoreObject block) =>
            block != null && block.IsTypeOf(DataBlockData.FullName);

      public static bool IsUserTypeData(this ICoreObject block) =>
         block != null && block.IsExactTypeOf(UserTypeData.TypeId);

      public static bool IsFunctionBlockTemplateData(this ICoreObject block) =>
         block != null && block.IsExactTypeOf(FunctionBlockTemplateData.TypeId);

      public static bool IsSystemDatatypeData(this ICoreObject block) =>
         block != null && block.IsExactTypeOf(SystemDatatypeData.TypeId);

      public static bool IsFolder(this ICoreObject coreObject)
      {
         return coreObject != null && coreObject.IsTypeOf(FolderData.FullName);
      }

      /// <summary>
      /// ArrayDataBlock counts as a datablock and ProcessType as a data type, matching the classes
      /// that GetSourceBlockOfIDB expects for the instance kinds.
      /// </summary>
      public static bool IsDatablock(this BlockClass bt) => bt == BlockClass.DataBlock || bt == BlockClass.ArrayDataBlock;
      public static bool IsDatatype(this BlockClass bt) => bt == BlockClass.DataType || bt == BlockClass.ProcessType;
      public static bool IsFunction(this BlockClass bt) =>
         bt == BlockClass.Function ||
         bt == BlockClass.IFunction ||
         bt == BlockClass.SFunction;

      /// <summary>
      /// FunctionBlockTemplate is grouped with the function blocks, while IFunctionBlock is not
      /// part of this group.
      /// </summary>
      public static bool IsFunctionBlockOrEquivalent(this BlockClass bt)
      {
         return
            bt == BlockClass.FunctionBlock ||
            bt == BlockClass.SFunctionBlock ||
            bt == BlockClass.FunctionBlockTemplate;
      }

      /// <summary>
      /// Prüft ind einem BRIVOBEX-Codeblock, ob dieser ein Blocktyp hat, der einzufügende Blöcke beinhalten kann.
      /// </summary>
      /// <param name="coreObject">Der zu prüfenden Codeblock (FC, FB, OB).</param>
      /// <returns>True falls in diesem Blocktyp Code eingefügt werden kann.</returns>
      public static bool IsInsideUnit(this ICoreObject coreObject)
      {
         // Objects without a unit code element service are not in a unit.
         var coreObjscl = CoreExtensionFacade.Instance.GetUnitService<ISplSwUnitCodeElement>(coreObject);
         if (coreObjscl == null)
            return false;

         var brivobexUnit = coreObjscl.Unit;
         // The default unit never counts as one that can take inserted code.
         if (brivobexUnit.IsDefaultUnit)
            return false;

         var cObject = brivobexUnit.CoreObject;

         bool coTypeFromLibStandotre = false;

         if (cObject != null)
         {
            // The unit's object counts as library-derived if it, or the parent of its target, has
            // a visible-part-inverse link to a library master copy.
            coTypeFromLibStandotre = cObject.GetLinkedObject(LibraryMasterCopyData.VisiblePartInverse) != null
               || cObject.GetTarget().GetParent().GetLinkedObject(LibraryMasterCopyData.VisiblePartInverse) != null;

            //Shows the element is a lib element
            if (!coTypeFromLibStandotre && IecplLibraryTypeHelperInternal.TryGetTypeAndVersionGuidFromUserLibInstance(coreObject, out Guid _, out Guid typeGuid))
            {
               // The type guid from the lookup must be non-empty; a lookup that succeeds with an
               // empty guid leaves the flag false.
               coTypeFromLibStandotre = typeGuid != Guid.Empty;

            }
         }

         // By operator precedence this reads (cObject != null &&
         // !coreObject.IsInsideLibaryEnvironment()) || coTypeFromLibStandotre, so a
         // library-derived unit gives true even inside the library environment.
         return cObject != null && !(coreObject.IsInsideLibaryEnvironment()) || coTypeFromLibStandotre;
      }

      public static IGenericAttributeSet GetIECPLExpandoData(this ICoreObject block)
      {
         if (block == null)
            throw new System.ArgumentNullException(nameof(block));
         // The attribute set is cast to IGenericAttributeSet, which the getter and setter below
         // use for access by attribute name.
         return (IGenericAttributeSet)block.GetAttributeSet(typeof(IExpandoInformationData));
      }

      public static T GetIECPLExpandoData<T>(this ICoreObject block, string attributeName, T defaultValue = default)
      {
         // A null value, whether stored or absent, gives defaultValue. Any other value is cast
         // directly to T, so the stored type must match T.
         var value = block.GetIECPLExpandoData().GetAttribute(attributeName);
         if (value != null)
            return (T)value;
         else
            return defaultValue;
      }

      public static void SetIECPLExpandoData(this ICoreObject block, string attributeName, object value)
      {
         // Writes through the same attribute set the getter reads, so a value set here is what
         // GetIECPLExpandoData<T> returns for the same name.
         block.GetIECPLExpandoData().SetAttribute(attributeName, value);
      }

      /// <summary>
      /// Invalidates the specified fingerprint. Non existing fingerprints are ignored.
      /// </summary>
      /// <param name="coreObject">The core object.</param>
      /// <param name="fingerprintId">The fingerprint identifier.</param>
      public static void InvalidateFingerprint(this ICoreObject coreObject, FingerprintId fingerprintId)
      {
            // A missing fingerprint container is passed over by the null-conditional call.
            var fingerprintContainer = coreObject.GetService<IFingerprintContainer>();
            fingerprintContainer?.InvalidateFingerprint(fingerprintId);
      }

      /// <summary>
      /// Cheks if a valid fingerprint is available and invalidates it in this case. Non existing or invalid fingerprints are ignored.
      /// </summary>
      /// <param name="coreObject">The core object.</param>
      /// <param name="fingerprintId">The fingerprint identifier.</param>
      public static void InvalidateFingerprintIfValid(this ICoreObject coreObject, FingerprintId fingerprintId)
      {
            var fingerprintContainer = coreObject.GetService<IFingerprintContainer>();
            var fingerprint = fingerprintContainer?.TryGetFingerprint(fingerprintId);
            // Returns early when there is no fingerprint, or when it is enabled but already
            // invalid. A valid fingerprint, or an invalid one that is disabled, goes on to be
            // invalidated.
            if (fingerprint == null || (!fingerprint.IsValid && fingerprint.IsEnabled))
                return;
            // Whenever a fingerprint was found, the container is non-null, so this check only
            // repeats that condition.
            if (fingerprintContainer != null)
                fingerprintContainer.InvalidateFingerprint(fingerprintId);
      }

      /// <summary>
      /// Prüft ob die zwei IECPLObjekte den gelich Block darstellen .
      /// </summary>
      /// <param name="newBlock">Block der geprüft wird.</param>
      /// <returns>True bei Übereinstimmung.</returns>
      public static bool IsSameBlock(this IIECPLObject newBlock, long creationId = -1, string sourceObjectId = null,
         DateTime structureModified = default, Guid trackingGuid = default)
      {
         // The criteria are tried in order, and the first match returns true: creation id, source
         // object id, structure-modified time stamp, then tracking guid. A criterion is skipped
         // while its argument keeps its default, such as creationId -1 or an empty sourceObjectId,
         // so with all defaults the result is false.
         if (newBlock == null)
            throw new ArgumentNullException(nameof(newBlock));

         // Hat der block die gleiche CreationId, wie newBlock so ist der Block der gleiche
         if (creationId >= 0 && creationId == newBlock.CreationID)
            return true;

         if (!StringExtensions.IsNullOrEmpty(sourceObjectId))
         {
            // The id is compared in its string form, so sourceObjectId must use the format that
            // Id.ToString() produces.
            if (sourceObjectId == newBlock.CoreObject.Id.ToString())
               return true;
         }

         // IsDefault marks the unset DateTime; only a set time stamp equal to the block's
         // StructureModified matches.
         if (!structureModified.IsDefault() && structureModified == newBlock.TimeStamps.StructureModified)
            return true;

         // Without a tracking guid there is no further criterion, so false is returned.
         if (trackingGuid == default(Guid))
            return false;

         // The block interface is cast to the internal interface type to reach
         // ContainsTrackingGuid, which decides the last criterion.
         return ((Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal)newBlock.BlockInterface).ContainsTrackingGuid(trackingGuid);

      }
   }
}
