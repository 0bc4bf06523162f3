/*
 * Creates or finds FBT block idents for a name or a core object. The name-based CreateFbtBlock
 * replaces guid-prefixed names with the core object's original part name and returns an ident the
 * manager already knows. Otherwise it reads block attributes through a BlockDataExtractor built on
 * first use and fills a TempFBTBlockData. With a cross-reference location it builds a persistent
 * FBTBlock inside a manager transaction, writes its locations to the xref database and appends the
 * creation events. Without a location it only adds a temporary block to the ident dictionary
 * facade. The core-object overload checks type id, library version, library scope and target
 * before it delegates. Ref IDs come from the injected delegate, keyed by persistence.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using IdentManagerPrivate = Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces.IBaseIdentManagerPrivate;
using IdentManagerImpl = Siemens.Welrator.Lang.IdentManager.DOL.Workflow.IdentManager;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
  /// <summary>
  /// Factory for fbt operand issues.
  /// </summary>
  internal class FbtFactory : IFbtFactory
  {
    #region Members

    /// <summary>
    /// Not readonly because the BlockDataExtractor property fills it on first use.
    /// </summary>
    private IBlockDataExtractor m_BlockDataExtractor;
    private readonly IdentManagerPrivate m_BaseIdentManager;
    private readonly Func<IdentPersistence, int> m_GetNewRefId;

    #endregion

    #region Properties

    /// <summary>
    /// An as-cast to the concrete manager. If the injected manager is another implementation this
    /// yields null, so CreateFbtIdent, the TempFBTBlockData overload and the library lookups need
    /// an IdentManagerImpl.
    /// </summary>
    private IdentManagerImpl IdentManager
    {
      get
      {
        return m_BaseIdentManager as IdentManagerImpl;
      }
    }

    private IBlockDataExtractor BlockDataExtractor
    {
      get
      {
        if (m_BlockDataExtractor != null)
        {
          return m_BlockDataExtractor;
        }

        // The extractor gets GetTempRefId as its ref-id source, and that method always asks for
        // IdentPersistence.Temporary.
        return m_BlockDataExtractor = new BlockDataExtractor(m_BaseIdentManager.IsFailsafeBlock, GetTempRefId);
      }
    }
    #endregion

    #region Constructor

    public FbtFactory(IdentManagerPrivate identManager, Func<IdentPersistence, int> getNewRefId)
    {
      m_BaseIdentManager = identManager;
      m_GetNewRefId = getNewRefId;
    }
    #endregion

    #region Public Member Functions

    /// <summary>
    /// Creates a fbt operand as defined by its paramters.
    /// </summary>
    public IFBTBlock CreateFbtBlock(CrossRefLocation? xrefLocation, string fbtName, ICoreObject fbtCore)
    {
      // Whitespace-only names are rejected too, and they also raise ArgumentNullException even
      // though the argument is not null.
      if (String.IsNullOrWhiteSpace(fbtName))
      {
        throw new ArgumentNullException("fbtName");
      }

      //Used by build to find broken guid Type references.
      //Replace guid with type name in all cases.
      //Probably not necessary during setOriginalTypeName call in import - but better save than sorry.
      if (fbtName.StartsWith("vguid", StringComparison.InvariantCultureIgnoreCase) || fbtName.StartsWith("guid", StringComparison.InvariantCultureIgnoreCase))
      {
        // A guid-prefixed name that comes without a core object is kept as given and used for the
        // lookup and the new ident.
        if (fbtCore != null)
        {
          fbtName = fbtCore.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName;
        }
      }

      // Ident already known ?
      IFBTBlock identAlreadyKnown = m_BaseIdentManager.FindIdentAndAddLocation(fbtName, OperandScope.TypeDecl, AccessModifier.Private, xrefLocation) as IFBTBlock;
      // The lookup uses TypeDecl scope and private access. On a hit, FindIdentAndAddLocation has
      // already recorded the location, and no new ident or ref ID is made.
      if (identAlreadyKnown != null)
      {
        return identAlreadyKnown;
      }

      // TempFBT stays the state in every case except the missing-core branch below.
      IdentStates persistenceFlag = IdentStates.TempFBT;

      TypeOperandAttributesStruct typeOperAttributes;
      string identName;
      if (fbtCore == null)
      {
        // Without a core object the attributes are asked for with an undefined class, number 0 and
        // Persistent persistence, even when xrefLocation is null.
        typeOperAttributes = BlockDataExtractor.GetBlockInfo(null, BlockClass.Undefined, 0, IdentPersistence.Persistent);

        typeOperAttributes.Name = identName = fbtName;
        // Ident exists (in database) but fbt unknown
        persistenceFlag = IdentStates.BrokenDBRef;
      }
      else
      {
        var bl = GetBusinessLogicObject(fbtCore);
        // Persistence follows xrefLocation: a location gives Persistent, and no location gives
        // Temporary.
        typeOperAttributes = BlockDataExtractor.GetBlockInfo(fbtCore, bl.Blocktype, bl.Number, xrefLocation.HasValue ? IdentPersistence.Persistent : IdentPersistence.Temporary);

        // The ident name comes from the core object's original part name, not from fbtName.
        identName = fbtCore.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName;
      }

      // create fbt operand 
      TempFBTBlockData tempFbtBlockData = CreateAndFillTempFbtBlockData(xrefLocation, fbtCore, OperandScope.TypeDecl, typeOperAttributes, identName);

      return CreateFbtBlock(xrefLocation, tempFbtBlockData, persistenceFlag);
    }

    private IFBTBlock CreateFbtBlock(CrossRefLocation? xrefLocation, TempFBTBlockData tempFbtBlockData, IdentStates identState)
    {
      // The same split recurs here: a location gives a persistent ident with xref entries and
      // events, and none gives a temporary dictionary entry.
      if (xrefLocation.HasValue)
      {
        return CreatePersistentFbtBlock(xrefLocation.Value, tempFbtBlockData, identState);
      }

      return CreateTempFbtBlock(tempFbtBlockData, identState);
    }

    private IFBTBlock CreatePersistentFbtBlock(CrossRefLocation xrefLocation, TempFBTBlockData tempFbtBlockData, IdentStates identState)
    {
      // The state must be set before CreateFbtIdent copies the data into the FBTBlock.
      // CreateFbtIdent then sets the same one-element location list again.
      tempFbtBlockData.XRefLocationsEnumerable = new[] { xrefLocation };
      tempFbtBlockData.IdentState = identState;
      return CreateFbtIdent(xrefLocation, tempFbtBlockData);
    }

    private IFBTBlock CreateTempFbtBlock(TempFBTBlockData tempFbtBlockData, IdentStates identState)
    {
      // The temporary path uses no transaction, writes no xref database entries and raises no
      // creation events.
      IFBTBlock fbtBlock = new IdentBl.FBTBlock(tempFbtBlockData);
      ((IIdentPrivate)fbtBlock).IdentState = identState;
      ((IIdentPrivate)fbtBlock).SetIdentManager(m_BaseIdentManager);
      m_BaseIdentManager.IdentDictionaryFacade.Add(fbtBlock);
      return fbtBlock;
    }

    private static IIECPLObject GetBusinessLogicObject(ICoreObject fbtCore)
    {
      // There are three preconditions, each throwing when it fails: the object is not a TRef, it
      // has IIECPLObject business logic, and its block type is FB_Template.
      if (fbtCore.IsTRef)
      {
        throw new InvalidOperationException("dataTypeCore : The given CoreObject must not be a TRef");
      }

      if (!(IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(fbtCore) is IIECPLObject bl))
      {
        throw new IdentManagerException("Block without BusinessLogic");
      }

      if (bl.Blocktype != BlockClass.FB_Template)
      {
        throw new InvalidOperationException("dataTypeCore : The given CoreObject must be a FBT");
      }

      return bl;
    }

    private TempFBTBlockData CreateAndFillTempFbtBlockData(CrossRefLocation? xrefLocation, ICoreObject fbtCore, OperandScope scope, TypeOperandAttributesStruct typeOperAttributes, string identName)
    {
      // The ref ID is drawn here by persistence. The state starts as Undefined, and
      // CreatePersistentFbtBlock or CreateTempFbtBlock sets the real one later.
      TempIdentData tempIdentData = IdentModelDataProvider.CreateTempIdentData(identName, scope, m_GetNewRefId(xrefLocation.HasValue ? IdentPersistence.Persistent : IdentPersistence.Temporary), typeOperAttributes.FailSafe, IdentStates.Undefined);
      TempOperandData tempOpData = IdentModelDataProvider.CreateTempOperandData(ImTypeFactory.ConvertTypeToFbtType(typeOperAttributes.SwType), typeOperAttributes.DataTypeReference, typeOperAttributes.BitSize, tempIdentData);
      return IdentModelDataProvider.CreateTempFBTBlockData(
        IdentModelDataProvider.CreateTempTypeOperandData(fbtCore,
          typeOperAttributes.Number,
          typeOperAttributes.StructureModified,
          typeOperAttributes.BlockType,
          typeOperAttributes.CreationId,
          typeOperAttributes.TypeObjectId,
          typeOperAttributes.VersionId,
          typeOperAttributes.TrackingGuid,
          typeOperAttributes.HasNamespace,
          tempOpData));
    }

    private IFBTBlock CreateFbtIdent(CrossRefLocation xRefLocation, TempFBTBlockData tmpFbtBlockData)
    {
      tmpFbtBlockData.XRefLocationsEnumerable = new[] { xRefLocation };
      FBTBlock fbtIdent;
      // The transaction spans construction, location registration and event appending, so the
      // three steps sit in one unit.
      using (m_BaseIdentManager.Transaction())
      {
        fbtIdent = new FBTBlock(tmpFbtBlockData);
        (fbtIdent as IIdentPrivate).SetIdentManager(m_BaseIdentManager);

        foreach (var loc in fbtIdent.Locations)
        {
          // No event issued, so no need to append the returned event...
          fbtIdent.AddLocationToXrefDataBase(loc);
        }

        var events = IdentManager.OnIdentCreated(Automation.ObjectFrame.Notification.NotificationType.Add, fbtIdent);
        IdentManager.ActiveEventDispatcher.AppendEvents(events);
      }
      return fbtIdent;
    }

    /// <summary>
    /// This overload takes data that is already filled. It does no lookup and no location
    /// registration, and it keeps whatever ident state and locations the data holds.
    /// </summary>
    public IFBTBlock CreateFbtBlock(TempFBTBlockData fbtBlockIdentData)
    {
      FBTBlock fbtIdent;
      using (IdentManager.Transaction())
      {
        fbtIdent = new FBTBlock(fbtBlockIdentData);
        fbtIdent.SetIdentManager(m_BaseIdentManager);
        var events = IdentManager.OnIdentCreated(Automation.ObjectFrame.Notification.NotificationType.Add, fbtIdent);
        IdentManager.ActiveEventDispatcher.AppendEvents(events);
      }
      return fbtIdent;
    }

    public IFBTBlock CreateFbtBlock(CrossRefLocation xrefLocation, ICoreObject blockObj)
    {
      // Returns null in each of these cases: a null object, a type that is not a function block
      // template, an outdated library version, or a different target. Callers must handle null.
      if (blockObj == null)
      {
        return null;
      }

      if (blockObj.GetObjectType().Id != FunctionBlockTemplateData.TypeId)
      {
        return null;
      }

      var libObjectData = blockObj.GetAttributeSet<ICoreTypeObjectAttributes>();
      // The object's VersionId is compared with that of the library type found by "GUID:" plus its
      // TypeObjectId, and any difference counts as outdated.
      if (IsNotCurrentFbtVersion(libObjectData))
      {
        return null;
      }

      // Objects in library scope are swapped for the copy found by their version id before the
      // target check.
      blockObj = GetFbtInPnv(blockObj, libObjectData);

      // The check runs after the library swap, so the copy it returns is the object compared with
      // the manager's target.
      if (!object.Equals(blockObj.GetTarget(), m_BaseIdentManager.Target))
      {
        // No ident creation and temporary creation for fbts is allowed
        return null;
      }

      var fbtName = blockObj.GetAttributeSet<IGeneralBlockSourceData>().OriginalPartName;

      // xrefLocation is non-nullable here, so an ident not found by lookup always takes the
      // persistent path.
      return CreateFbtBlock(xrefLocation, fbtName, blockObj);
    }

    private bool IsNotCurrentFbtVersion(ICoreTypeObjectAttributes libObjectData)
    {
      var libFbt = IdentManager.LibService.FindAndCopyLibraryType("GUID:" + libObjectData.TypeObjectId, IdentManager.Target, LibraryElementNamespace.LibraryInstance, false);
      return libFbt.GetAttributeSet<ICoreTypeObjectAttributes>().VersionId != libObjectData.VersionId;
    }
    #endregion

    #region Helper Function
    private ICoreObject GetFbtInPnv(ICoreObject blockObj, ICoreTypeObjectAttributes libObjectData)
    {
      if (!IecplUtilitiesFacade.Instance.IsScopeLibrary(blockObj))
      {
        return blockObj;
      }

      // FBT locations/operands in pnv Libraries must reference instance or master copies explicitly. again until support for versioned DBs and similar
      // is available
      return IdentManager.LibService.FindAndCopyLibraryType("VGUID:" + libObjectData.VersionId, IdentManager.Target, LibraryElementNamespace.LibraryInstance, false);
    }
    #endregion

    #region Private Fuctions
    /// <summary>
    /// Supplied to BlockDataExtractor so it can draw ref IDs without knowing the persistence enum.
    /// </summary>
    private int GetTempRefId()
    {
      return m_GetNewRefId(IdentPersistence.Temporary);
    }
    #endregion
  }
}
