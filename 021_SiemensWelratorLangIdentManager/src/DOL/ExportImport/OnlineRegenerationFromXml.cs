/*
 * Rebuilds ident objects inside the ident manager from their XML export form during online
 * regeneration. Most entry points first look for an ident that already exists (by ref id, by name
 * or in the block cache). If one is found, they add the XML's cross-reference location to it and
 * return it. Otherwise they stack temporary data objects (ident, operand, storage, type operand
 * and kind-specific data) built from the XML, and pass the outermost one to a factory subsystem of
 * the IdentManager. The FBT factory and both ref id providers are created lazily from the
 * IdentManager given to the constructor, so they must not be touched before construction
 * completes.
 */
#nullable disable
namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  using IdentBl = Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
  using DocTranslate = Siemens.Welrator.Lang.IdentManager.DOL;
  using DACPrivate = Siemens.Welrator.Lang.IdentManager.DACPrivate;
  using DOL = Siemens.Welrator.Lang.IdentManager.DOL;
  using Siemens.Welrator.Lang.IdentManager.DOL.ExportImport;
  using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.CrossReference.DOLExternal;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.IdentManager;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Welrator.Lang.PLInterface;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.ObjectFrame.Notification;

  internal sealed class OnlineRegenerationFromXml
  {
    #region Fields

    /// <summary>
    /// Backing fields for the lazy properties below; they stay null until the matching property is
    /// first read and are then reused for the lifetime of this object.
    /// </summary>
    Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces.IFbtFactory m_FbtFactory;
    Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.RefIdProvider m_TempRefIdProvider;
    Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.RefIdProvider m_PersRefIdProvider;

    #endregion


    #region Properties

    /// <summary>
    /// Passes GetNewRefId as the factory's ref id callback, so every ref id the factory requests is
    /// routed through the persistence switch in GetNewRefId and so through one of the two
    /// providers.
    /// </summary>
    private Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces.IFbtFactory FbtFactory
    {
      get
      {
        // Lazy dependency injection (FbtFactory requires GetNewRefId function which uses TempRefIdProvider,
        // TempRefIdProvider needs IsUnused function which requires IdentManager reference).
        return m_FbtFactory ?? ( m_FbtFactory = new Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.FbtFactory( IdentManager, GetNewRefId ) );
      }
    }

    /// <summary>
    /// The temporary and persistent providers are separate instances, so the two kinds of ref id
    /// are handed out independently; both use the same IdentExists check on the IdentManager to
    /// skip ids already taken.
    /// </summary>
    private Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.RefIdProvider TempRefIdProvider
    {
      get
      {
        // Lazy dependency injection (TempRefIdProvider requires a function a checks an unused ref id which requires IdentManager).
        return m_TempRefIdProvider ?? ( m_TempRefIdProvider = Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.RefIdProvider.ForTemporaryIdents( IdentManager.IdentExists ) );
      }
    }
    
    private Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.RefIdProvider PersRefIdProvider
    {
      get
      {
        // Lazy dependency injection (PersRefIdProvider requires a function a checks an unused ref id which requires IdentManager).
        return m_PersRefIdProvider ?? ( m_PersRefIdProvider = Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.RefIdProvider.ForPersistentIdents( IdentManager.IdentExists ) );
      }
    }

    /// <summary>
    /// Set only in the constructor; every lookup, factory call and transaction in this class goes
    /// through this instance.
    /// </summary>
    private DocTranslate.Workflow.IdentManager IdentManager { get; }

    /// <summary>
    /// Used to read block parameters and to build access objects from their XML form.
    /// </summary>
    private IdentManagerXml IdentManagerXml { get; }

    #endregion


    #region Construction

    /// <summary>
    /// Neither argument is checked for null; a null IdentManager only fails when a method or lazy
    /// property first uses it.
    /// </summary>
    internal OnlineRegenerationFromXml( DocTranslate.Workflow.IdentManager identManager, IdentManagerXml identManagerXml )
    {
      IdentManager = identManager;
      IdentManagerXml = identManagerXml;
    }

    #endregion


    #region Methods

    /// <summary>
    /// Creates a new block interface info for typeOperand without first looking for an existing
    /// one, unlike the other regeneration methods. Only the first cross-reference location is kept,
    /// and an empty location list fails at the indexer. typeOperand must be the concrete
    /// TypeOperand class, because it is cast to reach CreationId and AddInternalReference.
    /// </summary>
    internal Ident.IIdent RegenerateBlockInterfaceInfo( IdentXmlType identXmlData, Ident.ITypeOperand typeOperand )
    {
      // Throws InvalidCastException if the XML payload is not block interface info data.
      BlockInterfaceInfoXmlType xmlData = (BlockInterfaceInfoXmlType)identXmlData.Access.Item;
      // The ident is created with an empty name; scope, ref id, failsafe flag and state come
      // straight from the XML.
      DACPrivate.DataAbstraction.TempIdentData tempIdentData =
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempIdentData(
          string.Empty,
          identXmlData.Scope,
          identXmlData.RefId,
          identXmlData.Failsafe,
          new List<int>(),
          identXmlData.IdentState,
          new List<CrossRefLocation>{ identXmlData.XRefLocations[ 0 ] } );
      // Each XML parameter is read into parameter data with a null second argument. The third
      // timestamp is DateTime.MinValue, while the parameter and structure timestamps come from the
      // XML. Block identity (ref id, block type, creation id) is taken from typeOperand rather
      // than the XML.
      DACPrivate.DataAbstraction.TempBlockInterfaceInfoData tempData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempBlockInterfaceInfoData(
        xmlData.Parameter.Select( paramData => IdentManagerXml.ReadParameter( paramData, null ) ).ToList(),
        xmlData.ParameterModifiedTS,
        xmlData.StructureModifiedTS,
        DateTime.MinValue,
        typeOperand.RefId,
        typeOperand.BlockType,
        ( (DocTranslate.IdentBl.TypeOperand)typeOperand ).CreationId,
        tempIdentData );

      // Creation, notification and registration on the type operand run inside one transaction,
      // which is disposed both on return and on an exception.
      using (IdentManager.Transaction())
      {
        // SetIdentManager must run before OnIdentCreated so that the new object is tied to this
        // manager when the Added notification is built; the resulting events are appended to the
        // currently active dispatcher rather than raised here.
        var blockInterfaceInfo = new DocTranslate.IdentBl.BlockInterfaceInfo(tempData);
        blockInterfaceInfo.SetIdentManager(IdentManager);
        DOL.Notification.Broker.Interfaces.IIdentEventDispatcher eventDispatcher = this.IdentManager.OnIdentCreated(NotificationType.Added, blockInterfaceInfo);
        this.IdentManager.ActiveEventDispatcher.AppendEvents(eventDispatcher);

        ( (IdentBl.TypeOperand)typeOperand ).AddInternalReference(blockInterfaceInfo.RefId);
        // Runs after the info has been registered as an internal reference of the type operand, so
        // the parameters see a fully linked parent.
        blockInterfaceInfo.SetParentOfBlockParameters();
        return blockInterfaceInfo;
      }
    }

    /// <summary>
    /// Chooses the provider by persistence kind: Persistent draws from PersRefIdProvider and
    /// Temporary from TempRefIdProvider. Any other enum value throws IdentManagerException, so the
    /// factory must always state which kind it needs.
    /// </summary>
    private int GetNewRefId( DocTranslate.IdentBl.Enums.IdentPersistence identPersistence )
    {
      switch ( identPersistence )
      {
        case DocTranslate.IdentBl.Enums.IdentPersistence.Persistent:
          return PersRefIdProvider.GetNewRefId();
        case DocTranslate.IdentBl.Enums.IdentPersistence.Temporary:
          return TempRefIdProvider.GetNewRefId();
        default:
          throw new IdentManagerException("RefId creation failed because kind of RefId is not specified.");
      }
    }

    /// <summary>
    /// Looks the FBT up by name across all scopes with a nonspecific access modifier. The lookup
    /// call itself attaches the first cross-reference location when it finds a match, which is why
    /// the found ident is returned without a further AddLocation.
    /// </summary>
    internal Ident.IFBTBlock RegenerateFbtIdent(IdentXmlType blockData)
    {
      TypeOperandXmlType typeOperandData = (TypeOperandXmlType)blockData.Access.Item;
      Ident.IFBTBlock fbt = (Ident.IFBTBlock)IdentManager.FindIdentAndAddLocation(
        blockData.Name, Ident.OperandScope.All, Ident.AccessModifier.Nonspecific, blockData.XRefLocations[0]);
      if (fbt != null)
      {
        return fbt;
      }

      // Reached only when no FBT with that name exists; the factory then draws any new ref ids
      // through GetNewRefId.
      DACPrivate.DataAbstraction.TempFBTBlockData tempData = CreateAndFillTempFBTBlockData(blockData);
      return FbtFactory.CreateFbtBlock(tempData);
    }

    /// <summary>
    /// Builds the nested temp data for an FBT block: ident data is wrapped by operand data, which
    /// is wrapped by type operand data, which is wrapped by FBT block data. Only the first
    /// cross-reference location is carried over.
    /// </summary>
    private DACPrivate.DataAbstraction.TempFBTBlockData CreateAndFillTempFBTBlockData(IdentXmlType blockData)
    {
      FBTBlockXmlType fbtData = (FBTBlockXmlType)blockData.Access.Item;
      DACPrivate.DataAbstraction.TempIdentData tempIdentData =
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempIdentData(
          blockData.Name,
          blockData.Scope,
          blockData.RefId,
          blockData.Failsafe,
          new List<int>(),
          blockData.IdentState,
          new List<CrossRefLocation>{ blockData.XRefLocations[ 0 ] } );
      // The bit size is derived from the type class of the XML type rather than read from the XML.
      DACPrivate.DataAbstraction.TempOperandData tempOperandData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempOperandData(
        fbtData.ImType, null, fbtData.ImType.TypeClass.TypeToBitsize(), tempIdentData);
      // No block object is passed for the FBT (null first argument), and 0 is passed in the fifth
      // position; number, timestamp, type, object id, version, tracking id and namespace flag all
      // come from the XML.
      DACPrivate.DataAbstraction.TempFBTBlockData tempData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempFBTBlockData(
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempTypeOperandData(
          null,
          fbtData.BlockNumber,
          fbtData.StructureModifiedTS,
          fbtData.BlockType,
          0,
          fbtData.TypeObjectId,
          fbtData.VersionId,
          fbtData.TrackingGuid,
          fbtData.HasNamespace,
          tempOperandData) );
      return tempData;
    }



    /// <summary>
    /// Returns an existing block with the first XML location added when FindBlockIdent finds one.
    /// Otherwise it builds shared type operand data and dispatches on the XML item kind: FB, FC and
    /// OB go to RegenerateCodeBlock, instance and dependent DBs go to RegenerateDB, and data types
    /// go to RegenerateDataTypeBlock. Any other kind throws IdentManagerException naming the kind.
    /// </summary>
    internal Ident.IIdent RegenerateBlockIdent(IdentXmlType blockData)
    {
      TypeOperandXmlType typeOperandData = (TypeOperandXmlType)blockData.Access.Item;

      Ident.IIdent block = FindBlockIdent(blockData, typeOperandData);
      if (block != null)
      {
        block.AddLocation(blockData.XRefLocations[0]);
        return block;
      }

      // With an empty or null name no project lookup happens and the type operand is built without
      // a backing block object; otherwise the block is searched by type and name in the current
      // context object.
      Automation.ObjectFrame.ICoreObject blockInOpenProject = string.IsNullOrEmpty(blockData.Name) ?
        null :
        ((Siemens.Welrator.PlcLanguages.BlockLogic.IBlockLookupLegacy)IdentManager.BlockService).FindBlockByName(IdentManager.ExternalContext.ContextObject, typeOperandData.BlockType, blockData.Name);

      // Unlike the non-block methods, all XML cross-reference locations are passed on here, and
      // the scope is forced to GlobalOnly whatever the XML says.
      DACPrivate.DataAbstraction.TempIdentData tempIdentData =
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempIdentData(
          blockData.Name,
          Ident.OperandScope.GlobalOnly,
          blockData.RefId,
          blockData.Failsafe,
          new List<int>(),
          blockData.IdentState,
          blockData.XRefLocations);
      DACPrivate.DataAbstraction.TempOperandData tempOperandData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempOperandData(
        typeOperandData.ImType, null, typeOperandData.ImType.TypeClass.TypeToBitsize(), tempIdentData);
      DACPrivate.DataAbstraction.TempTypeOperandData tempTypeOperandData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempTypeOperandData(
        blockInOpenProject,
        typeOperandData.BlockNumber,
        typeOperandData.StructureModifiedTS,
        typeOperandData.BlockType,
        0,
        typeOperandData.TypeObjectId,
        typeOperandData.VersionId,
        typeOperandData.TrackingGuid,
        typeOperandData.HasNamespace,
        tempOperandData);

      switch (blockData.Access.ItemBL)
      {
        case IdentXmlTypes.FBBlock:
        case IdentXmlTypes.FCBlock:
        case IdentXmlTypes.OBBlock:
          return RegenerateCodeBlock((CodeBlockOperandXmlType)blockData.Access.Item, blockData.IdentState, tempTypeOperandData);
        case IdentXmlTypes.AufDBBlock:
        case IdentXmlTypes.DepDBBlock:
          return RegenerateDB((DBBlockXmlType)blockData.Access.Item, blockData.IdentState, blockData.XRefLocations, tempTypeOperandData);
        case IdentXmlTypes.DataTypeBlock:
          return RegenerateDataTypeBlock((DataTypeBlockXmlType)blockData.Access.Item, blockData.IdentState, tempTypeOperandData);
        default:
          throw new IdentManagerException("Block ident recreation failed because of unknown ident type type " + blockData.Access.ItemBL.ToString() + ".");
      }
    }

    private Ident.IIdent RegenerateDataTypeBlock(DataTypeBlockXmlType xmlData, Ident.IdentStates identState, DACPrivate.DataAbstraction.TempTypeOperandData tmpTypeOperandData)
    {
      DACPrivate.DataAbstraction.TempDataTypeBlockData tempData =
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempDataTypeBlockData(xmlData.InterfaceModifiedTS, tmpTypeOperandData);

      return IdentManager.MyIdentFactory.BlockSubsystem.CreateDataTypeBlockIdent(tempData, identState);
    }

    /// <summary>
    /// Wraps the shared type operand data in code block data, using the XML parameter timestamp
    /// together with false, 0 and 0 for the remaining values. It then picks the creator by block
    /// class: FB and TB share the FB path, FC and TF share the FC path, and OB has its own. Any
    /// other class throws.
    /// </summary>
    private Ident.IIdent RegenerateCodeBlock(CodeBlockOperandXmlType codeBlockOperandXmlType, Ident.IdentStates identState, DACPrivate.DataAbstraction.TempTypeOperandData tempTypeOperandData)
    {
      DACPrivate.DataAbstraction.TempCodeBlockOperandData tmpCodeBlockOperandData =
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempCodeBlockOperandData(
          codeBlockOperandXmlType.ParameterModifiedTS,
          false,
          0,
          0,
          tempTypeOperandData);

      switch ( codeBlockOperandXmlType.BlockType )
      {
        case BlockClass.FB:
        case BlockClass.TB:
          return RegenerateFB((FBBlockXmlType)codeBlockOperandXmlType, identState, tmpCodeBlockOperandData);
        case BlockClass.FC:
        case BlockClass.TF:
          return RegenerateFC( identState, tmpCodeBlockOperandData);
        case BlockClass.OB:
          return RegenerateOB(identState, tmpCodeBlockOperandData );
        default:
          throw new IdentManagerException("Block ident recreation failed because of unknown block type.");
      }
    }

    /// <summary>
    /// Uses the first location carried in the temp data as the creation location; First throws
    /// InvalidOperationException if the XML held no locations.
    /// </summary>
    private Ident.IIdent RegenerateOB(Ident.IdentStates identState, DACPrivate.DataAbstraction.TempCodeBlockOperandData tmpCodeBlockOperandData)
    {
      return IdentManager.MyIdentFactory.BlockSubsystem.CreatePersOBBlockIdent(
        tmpCodeBlockOperandData, tmpCodeBlockOperandData.XRefLocationsEnumerable.First(), identState);
    }

    private Ident.IIdent RegenerateFC(Ident.IdentStates identState, DACPrivate.DataAbstraction.TempCodeBlockOperandData tmpCodeBlockOperandData)
    {
      return IdentManager.MyIdentFactory.BlockSubsystem.CreatePersFCBlockIdent(
        tmpCodeBlockOperandData, tmpCodeBlockOperandData.XRefLocationsEnumerable.First(), identState);
    }

    /// <summary>
    /// Adds the FB interface timestamp on top of the code block data before creation; the location
    /// rule is the same as for OB and FC.
    /// </summary>
    private Ident.IIdent RegenerateFB(FBBlockXmlType xmlData, Ident.IdentStates identState, DACPrivate.DataAbstraction.TempCodeBlockOperandData tmpCodeBlockOperandData)
    {
      DACPrivate.DataAbstraction.TempFBBlockData tempData =
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempFBBlockData(xmlData.InterfaceModifiedTS, tmpCodeBlockOperandData);

      return IdentManager.MyIdentFactory.BlockSubsystem.CreatePersFBBlockIdent(tempData, tempData.XRefLocationsEnumerable.First(), identState);
    }

    /// <summary>
    /// All XML locations are passed to the creator. The final flag is true only when the XML object
    /// is an instance DB type, which separates instance DBs from dependent DBs that share this
    /// path.
    /// </summary>
    private Ident.IIdent RegenerateDB(DBBlockXmlType xmlData, Ident.IdentStates identState, IEnumerable<CrossRefLocation> xRefLocations, DACPrivate.DataAbstraction.TempTypeOperandData tmpTypeOperandData)
    {
      DACPrivate.DataAbstraction.TempDBBlockData tempData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempDBBlockData(
        xmlData.InterfaceModifiedTS,
        false,
        false,
        false,
        tmpTypeOperandData);

      return IdentManager.MyIdentFactory.BlockSubsystem.CreatePersDBBlockIdent(tempData, xRefLocations, identState, xmlData is AufDBBlockXmlType);
    }

    /// <summary>
    /// Returns the ident already registered under the XML ref id after adding the first location.
    /// Otherwise it creates a simple tag access with global scope. Its type comes from GetImType,
    /// so a non-nonspecific access modifier replaces the XML type name and rid. Its parameter area
    /// is derived from the XML range.
    /// </summary>
    internal Ident.IIdent RegenerateSimpleAccess(IdentXmlType identXmlData)
    {
      Ident.IIdent foundIdent = IdentManager.Get(identXmlData.RefId);
      if (foundIdent != null)
      {
        foundIdent.AddLocation(identXmlData.XRefLocations[0]);
        return foundIdent;
      }

      SimpleAccessXmlType xmlData = (SimpleAccessXmlType)identXmlData.Access.Item;
      DocTranslate.TypeSystem.IImType imType = GetImType(xmlData.ImType.TypeClass, xmlData.ImType.Name, xmlData.ImType.Rid, xmlData.AccessModifier);
      ParameterArea parameterArea = Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.SimpleAccessRange2ParameterArea( xmlData.Range );
      List<CrossRefLocation> xRefLocations = new List<CrossRefLocation> { identXmlData.XRefLocations[ 0 ] };
      DACPrivate.DataAbstraction.TempIdentData tempIdentData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempIdentData(
        identXmlData.Name,
        Ident.OperandScope.GlobalOnly,
        identXmlData.RefId,
        identXmlData.Failsafe,
        new List<int>(),
        identXmlData.IdentState,
        xRefLocations);
      // The bit size is taken from the XML type description and not recomputed from imType.
      DACPrivate.DataAbstraction.TempOperandData tmpOperandData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempOperandData(
        imType, null, (uint)xmlData.ImType.BitSize, tempIdentData);
      DACPrivate.DataAbstraction.TempStorageData tmpStorageData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempStorageData(
        Ident.ParentSpecificStatement.None,
        false,
        tmpOperandData);
      // No section, no access objects and read-write accessibility are used; the absolute offset,
      // parameter area and access modifier come from the XML.
      DACPrivate.DataAbstraction.TempSimaticStorageData tempSimaticStorageData =
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempSimaticStorageData(
          xmlData.AbsOffset,
          null,
          Section.NoSection,
          parameterArea,
          xmlData.AccessModifier,
          null,
          false,
          false,
          Accessibility.ReadWrite,
          tmpStorageData);
      // The access timestamp is DateTime.MinValue; range and simple access modifier come from the
      // XML.
      DACPrivate.DataAbstraction.TempSimpleAccessData tempSimpleAccessData =
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempSimpleAccessData(
          xmlData.Range,
          DateTime.MinValue,
          xmlData.SimpleAccessModifier,
          null,
          tempSimaticStorageData);

      return IdentManager.MyIdentFactory.SimpleTagIdentFactory.CreateSimpleTagAccess_FromExistingData(tempSimpleAccessData);
    }

    /// <summary>
    /// Returns an existing ident by ref id after adding the first location; otherwise it creates a
    /// reference operand pointing to the ident named in the nested XML. That referenced ident must
    /// already be registered under its ref id, because its RefId is read without a null check.
    /// </summary>
    internal Ident.IIdent RegenerateReferenceOperand(IdentXmlType identXmlData)
    {
      Ident.IIdent foundIdent = IdentManager.Get(identXmlData.RefId);
      if (foundIdent != null)
      {
        foundIdent.AddLocation(identXmlData.XRefLocations[0]);
        return foundIdent;
      }

      ReferenceOperandXmlType xmlData = (ReferenceOperandXmlType)identXmlData.Access.Item;
      IdentXmlType referencedIdentXmlData = xmlData.ReferencedIdent;
      Ident.IIdent referencedIdent = IdentManager.Get(referencedIdentXmlData.RefId);
      DocTranslate.TypeSystem.IImType splType = xmlData.SplType;
      List<CrossRefLocation> xRefLocations = new List<CrossRefLocation> { identXmlData.XRefLocations[ 0 ] };
      DACPrivate.DataAbstraction.TempIdentData tempIdentData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempIdentData(
        identXmlData.Name,
        identXmlData.Scope,
        identXmlData.RefId,
        identXmlData.Failsafe,
        new List<int>(),
        identXmlData.IdentState,
        xRefLocations);
      // Type and bit size both come from the reference operand's own type, not from the referenced
      // ident.
      DACPrivate.DataAbstraction.TempOperandData tmpOperandData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempOperandData(
        splType, null, (uint)splType.BitSize, tempIdentData);
      DACPrivate.DataAbstraction.TempReferenceOperandData tempRefData = new DACPrivate.DataAbstraction.TempReferenceOperandData(
        referencedIdent.RefId, tmpOperandData);
      
      return IdentManager.MyIdentFactory.ReferenceOperandCreation.CreateReferenceOperandWithTempData(referencedIdent, true, tempRefData);
    }

    /// <summary>
    /// Returns an existing ident by ref id after adding the first location. Otherwise it builds the
    /// access objects from XML and replaces the first one with a copy whose type carries the XML's
    /// UDT name. It then finds or creates the UDT data type block and registers this ident's ref id
    /// on it. Finally it creates the structured tag access with those access objects.
    /// </summary>
    internal Ident.IIdent CreateStructuredTagAccessFromXml(IdentXmlType identXmlData, Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport.ImportExportFlags flags)
    {
      Ident.IIdent foundIdent = IdentManager.Get(identXmlData.RefId);
      if (foundIdent != null)
      {
        foundIdent.AddLocation(identXmlData.XRefLocations[0]);
        return foundIdent;
      }

      StructuredTagAccessXmlType xmlData = (StructuredTagAccessXmlType)identXmlData.Access.Item;
      DocTranslate.TypeSystem.IImType imType = GetImType(xmlData.ImType.TypeClass, xmlData.ImType.Name, xmlData.ImType.Rid, Ident.AccessModifier.Nonspecific);
      // At least one access object must come back, and the first must be the concrete AccessObject
      // class, since it is indexed and cast directly.
      Ident.IAccessObject[] accessObjects = IdentManagerXml.CreateAccessObjectsFromXml(identXmlData.XRefLocations, flags, xmlData.AccessObjects);
      var accessObject = (DocTranslate.IdentBl.AccessObject)accessObjects[ 0 ];
      DocTranslate.TypeSystem.IImType newAccObjImType = accessObject.ImType;
      // Keeps the access object's type class and rid but swaps the type name for the UDT name;
      // every other access object field is copied unchanged, except the last constructor argument,
      // which is null.
      DocTranslate.TypeSystem.IImType newImType = DocTranslate.TypeSystem.ImTypeFactory.CreateImTypeSpecific(
        newAccObjImType.TypeClass, xmlData.UDTName, newAccObjImType.Rid);
      DocTranslate.IdentBl.AccessObject newAccessObject = new DocTranslate.IdentBl.AccessObject(accessObject.Name, accessObject.RefIdIndices, newImType, accessObject.ArrayImType, accessObject.RelBitOffset, accessObject.ElementBitSize, accessObject.DerefFlagsValue, null);
      accessObjects[ 0 ] = newAccessObject;

      // The tag's location is converted to a data type location before it is used to create or
      // look up the UDT block.
      CrossRefLocation xRef = Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.StructuredTagCrossRefToDataTypeCrossRef( identXmlData.XRefLocations[ 0 ] );
      // The two-argument overload is tried first; the three-argument overload with null is used
      // only when the first returns null.
      Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeBlock udt = IdentManager.MyIdentFactory.BlockSubsystem.CreateDataTypeBlock( xRef, xmlData.UDTName ) ??
                                              IdentManager.MyIdentFactory.BlockSubsystem.CreateDataTypeBlock( xRef, xmlData.UDTName, null );
      ((IdentBl.DataTypeBlock)udt).AddInternalReference(identXmlData.RefId);

      List<CrossRefLocation> xRefLocations = new List<CrossRefLocation> { identXmlData.XRefLocations[ 0 ] };
      DACPrivate.DataAbstraction.TempIdentData tempIdentData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempIdentData(
        string.Empty,
        Ident.OperandScope.GlobalOnly,
        identXmlData.RefId,
        identXmlData.Failsafe,
        new List<int>(),
        identXmlData.IdentState,
        xRefLocations);
      DACPrivate.DataAbstraction.TempOperandData tmpOperandData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempOperandData(
        imType, null, (uint)xmlData.ImType.BitSize, tempIdentData);
      DACPrivate.DataAbstraction.TempStorageData tmpStorageData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempStorageData(
        Ident.ParentSpecificStatement.None,
        false,
        tmpOperandData);
      // Unlike a simple access, the parameter area is fixed to regular variable memory rather than
      // derived from the range, and the access objects are attached with the following flag set to
      // true.
      DACPrivate.DataAbstraction.TempSimaticStorageData tempSimaticStorageData =
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempSimaticStorageData(
          xmlData.AbsOffset,
          null,
          Section.NoSection,
          ParameterArea.RegularVariableMemory,
          xmlData.AccessModifier,
          accessObjects,
          true,
          false,
          Accessibility.ReadWrite,
          tmpStorageData);
      DACPrivate.DataAbstraction.TempSimpleAccessData tempSimpleAccessData =
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempSimpleAccessData(
          xmlData.Range,
          DateTime.MinValue,
          xmlData.SimpleAccessModifier,
          null,
          tempSimaticStorageData);
      // The UDT's ref id links the tag to its data type; 0 is used when no UDT object is present.
      DACPrivate.DataAbstraction.TempStructuredTagAccessData tempStructuredTagAccessData =
        DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempStructuredTagAccessData(udt != null ? udt.RefId : 0, tempSimpleAccessData);

      return IdentManager.MyIdentFactory.StructuredTagIdentSubsystem.CreateStructuredTagAccessIdentObject(true, xmlData.SimpleAccessModifier, identXmlData.IdentState, tempStructuredTagAccessData, accessObjects, (IdentBl.DataTypeBlock)udt);
    }

    /// <summary>
    /// Returns an existing ident by ref id after adding the first location; otherwise it creates a
    /// named value type ident. Unlike named value constants, this keeps the scope from the XML.
    /// </summary>
    internal Ident.IIdent RegenerateNamedValueTypeIdent(IdentXmlType identXmlData)
    {
      Ident.IIdent foundIdent = IdentManager.Get(identXmlData.RefId);
      if (foundIdent != null)
      {
        foundIdent.AddLocation(identXmlData.XRefLocations[0]);
        return foundIdent;
      }

      List<CrossRefLocation> xRefLocations = new List<CrossRefLocation> { identXmlData.XRefLocations[ 0 ] };
      DACPrivate.DataAbstraction.TempIdentData tempIdentData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempIdentData(
        identXmlData.Name,
        identXmlData.Scope,
        identXmlData.RefId,
        identXmlData.Failsafe,
        new List<int>(),
        identXmlData.IdentState,
        xRefLocations);

      NamedValueTypeXmlType xmlData = (NamedValueTypeXmlType)identXmlData.Access.Item;
      // The type is built from the XML operand type alone, and the bit size passed below is read
      // from that built type.
      DocTranslate.TypeSystem.IImType imType = DocTranslate.TypeSystem.ImTypeFactory.CreateImTypeFromOperandType(xmlData.Type);

      DACPrivate.DataAbstraction.TempOperandData tmpOperandData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempOperandData(
        imType, null, (uint)imType.BitSize, tempIdentData);
      DACPrivate.DataAbstraction.TempNamedValueTypeIdentData namedValueTypeData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempNamedValueTypeIdentData(
        xmlData.TypeRId, xmlData.DefaultValue, xmlData.SourceDefaultValue, xmlData.AccessQualifier, tmpOperandData);
      return IdentManager.MyIdentFactory.NamedValueIdentsSubsystem.CreateNamedValueTypeIdentFromExistingData(true, namedValueTypeData);
    }

    /// <summary>
    /// Returns an existing ident by ref id after adding the first location; otherwise it creates a
    /// named value constant with global scope. That constant is linked to its named value type by
    /// the type name and ref id stored in the XML.
    /// </summary>
    internal Ident.IIdent RegenerateNamedValueIdent(IdentXmlType identXmlData)
    {
      Ident.IIdent foundIdent = IdentManager.Get(identXmlData.RefId);
      if (foundIdent != null)
      {
        foundIdent.AddLocation(identXmlData.XRefLocations[0]);
        return foundIdent;
      }

      List<CrossRefLocation> xRefLocations = new List<CrossRefLocation> { identXmlData.XRefLocations[ 0 ] };
      DACPrivate.DataAbstraction.TempIdentData tempIdentData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempIdentData(
        identXmlData.Name,
        Ident.OperandScope.GlobalOnly,
        identXmlData.RefId,
        identXmlData.Failsafe,
        new List<int>(),
        identXmlData.IdentState,
        xRefLocations);

      NamedValueXmlType xmlData = (NamedValueXmlType)identXmlData.Access.Item;
      DocTranslate.TypeSystem.IImType imType = xmlData.ImType;

      DACPrivate.DataAbstraction.TempOperandData tmpOperandData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempOperandData(
        imType, null, (uint)imType.BitSize, tempIdentData);
      // The global flag compares the operand data's scope with GlobalOnly; the scope handed in
      // above is GlobalOnly. Value, value string and format flags come from the XML.
      DACPrivate.DataAbstraction.TempConstantData tmpConstantData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempConstantData(
        xmlData.Value, xmlData.ValueString, tmpOperandData.Scope == Ident.OperandScope.GlobalOnly, xmlData.FormatFlags, tmpOperandData);
      DACPrivate.DataAbstraction.TempNamedValueConstantData namedValueData = DACPrivate.DataAbstraction.IdentModelDataProvider.CreateTempNamedValueConstantData(
        xmlData.NamedValueTypeName, xmlData.NamedValueTypeRefId, tmpConstantData);
      
      return IdentManager.MyIdentFactory.NamedValueIdentsSubsystem.CreateNamedValueIdentFromExistingData(true, namedValueData);
    }

    /// <summary>
    /// With a nonspecific access modifier, the type is built from class, name and rid as given. Any
    /// other modifier first recalculates the type class in place, then builds the type from that
    /// class alone, discarding typeName and typeRid. For example, a simple access with a specific
    /// modifier loses the XML type name even when one is present.
    /// </summary>
    private static DocTranslate.TypeSystem.IImType GetImType( TypeClass type, string typeName, uint typeRid, Ident.AccessModifier accessModifier )
    {
      if ( accessModifier == Ident.AccessModifier.Nonspecific )
      {
        return DocTranslate.TypeSystem.ImTypeFactory.CreateImTypeSpecific( type, typeName, typeRid );
      }

      Siemens.Welrator.Lang.IdentManager.DOL.Utilities.IdentManagerInternalHelper.RecalculateType( ref type, accessModifier );
      return DocTranslate.TypeSystem.ImTypeFactory.CreateImTypeFromOperandType(type);
    }

    /// <summary>
    /// Searches for an existing block by XML kind. For FB, FC, instance DB and OB, a named block is
    /// found by global name in the repository and resolved through Get, while an unnamed one is
    /// looked up in the block cache by type and number. Dependent DBs use the name lookup or the DB
    /// cache the same way. Data types are searched by name and version. Unknown kinds return null.
    /// </summary>
    private Ident.IIdent FindBlockIdent( IdentXmlType identData, TypeOperandXmlType typeOperandXml )
    {
      bool nameIsDefined = !string.IsNullOrEmpty(identData.Name);
      switch (identData.Access.ItemBL)
      {
        case IdentXmlTypes.FBBlock:
        case IdentXmlTypes.FCBlock:
        case IdentXmlTypes.AufDBBlock:
        case IdentXmlTypes.OBBlock:
          if (nameIsDefined)
          {
            return IdentManager.Get( IdentManager.IdentRepository.FindIdentByName( identData.Name, Ident.OperandScope.GlobalOnly, Ident.IdentSearchMode.Search ) );
          }
          Ident.IIdent blockFound = IdentManager.FindBlockInCache( typeOperandXml.BlockType, typeOperandXml.BlockNumber, false, false );
          return blockFound;

        case IdentXmlTypes.DepDBBlock:
          IList<DocTranslate.IdentBl.DBBlock> depDbs;
          if (nameIsDefined)
          {
            return IdentManager.IdentRepository.LookForDepDbByName(identData.Name, false);
          }

          // When the cache holds several dependent DBs with that number, the first is taken; an
          // empty result yields null so that the caller creates a new block.
          depDbs = IdentManager.FindDBInCache(typeOperandXml.BlockNumber, bDepDBIdent: true, searchForTemp: false);
          return (depDbs.Count > 0) ? depDbs[0] : null;
        case IdentXmlTypes.DataTypeBlock:
          // typeOperandXml must be the data type block XML type for this cast to supply the
          // version id used in the search.
          return IdentManager.IdentRepository.LookForMfbUdtDataTypeBlock(identData.Name, ( (DataTypeBlockXmlType)typeOperandXml ).VersionId, typeof( Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDataTypeBlock ), false );
        default:
          return null;
      }
    }
    #endregion
  }
}
