/*
 * Runs two consistency checks over the ident containers linked to a root core object.
 * CheckSymbolicDictionary builds a private CheckIdentManager for each container, whose
 * InitCheckIdentManager loads all stored idents into a fresh CheckPersDictFacade. It then collects
 * the idents whose symbolic keys collide across all containers together.
 * CheckMissingExternalObject reads each container's link-collection metadata and logs every user
 * RefId whose linked external object resolves to null. Both checks return false once any problem
 * is found, but they keep scanning so that every problem is reported.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.IdentManager;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.IdentManager.DOL.Context;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming.AlarmSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using TagServiceEncapsulatingModule = Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
using AlarmSubsystem = Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming.AlarmSubsystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
  /// <summary>
  ///  This class contains  methods of the consistency of the symbolic-table
  /// </summary>
  public class CheckConsistencyHelper
  {
    /// <summary>
    /// checks the consistency of the SymbolicDictionary
    /// </summary>
    /// <param name="coreObject">The root.</param>
    /// <param name="scope">OperandScope</param>
    /// <param name="duplicateIdent">List of IIdent[] containing duplicate idents</param>
    /// <param name="duplicateSymbolicKey">List of ISymbolicDictionaryKey of duplicate idents</param>
    public bool CheckSymbolicDictionary(ICoreObject coreObject, OperandScope scope, out List<IIdent[]> duplicateIdent, out List<ISymbolicDictionaryKey> duplicateSymbolicKey)
    {
      // Only coreObject is validated. The scope is passed on unchecked, and OperandScope.Undefined
      // later means that idents of every scope are compared.
      if (null == coreObject)
      {
        throw new ArgumentNullException("coreObject");
      }

      var success = true;

      duplicateIdent = new List<IIdent[]>();
      if (null == duplicateIdent)
      {
        throw new ArgumentNullException("duplicateIdent");
      }

      duplicateSymbolicKey = new List<ISymbolicDictionaryKey>();
      if (null == duplicateSymbolicKey)
      {
        throw new ArgumentNullException("duplicateSymbolicKey");
      }

      // One dictionary is shared by every container in the loop below, so two idents with the same
      // key in different containers are also reported as duplicates. Key equality is decided by
      // SymbolicDictionaryKey_Comparer.
      IDictionary<ISymbolicDictionaryKey, IIdent> symbolicDictionary = new Dictionary<ISymbolicDictionaryKey, IIdent>(SymbolicDictionaryKey_Comparer.Instance);

      // The working context from the root's provider is given to each container's tag service. The
      // alarm container and the BIMContainer use the container's own context from
      // GetWorkingContext.
      var mgrProvider = coreObject.GetService<IWorkingContextProvider>();
      if (null == mgrProvider)
      {
        throw new IdentManagerException ("Could not get WorkingContextProvider service from CoreObject");
      }

      var workingContext = mgrProvider.WorkingContext;
      if (null == workingContext)
      {
        throw new IdentManagerException("Could not get WorkingContext from CoreObject");
      }

      // If no container is linked through CoreObject2IdentContainer, the loop is skipped and the
      // method returns true with both lists empty.
      var rootIdentContainers = coreObject.EnumerateLinkedObjects_ThenDispose(IdentContainerData.CoreObject2IdentContainer);
      foreach(ICoreObject identContainerRoot in rootIdentContainers)
      {
        IWorkingContext imWorkCtx = identContainerRoot.GetWorkingContext();
        IdentManagerContextInternalFactory imContextFactory = new IdentManagerContextInternalFactory();
        IIdentManagerContextInternal imContext = imContextFactory.GetIdentManagerContextInternal_FromCoreObject(identContainerRoot);
        IIMTagServiceSubsystem tagService = TagServiceEncapsulatingModule.Create(workingContext, imContext.Target, (ITagContextProvider)imContext, null);
        IIdentManagerAlarmService alarmService = AlarmSubsystem.Create(new AlarmContainer(imWorkCtx), imContext.Target);
        // Each container gets its own context, tag service, alarm service and BIMContainer. The
        // lambda passed to CheckIdentManager returns this same accessContainer on every call.
        BIMContainer accessContainer = new BIMContainer(imContext, tagService, alarmService, imWorkCtx);

        CheckIdentManager identmanager = new CheckIdentManager(identContainerRoot, () => accessContainer);
        // InitCheckIdentManager has to run before GetIdentsByType, because it performs the full
        // storage load and installs the dictionary facade that the query reads.
        identmanager.InitCheckIdentManager();

        // Each result is cast to IdentBl.Ident by the foreach, so an element of another class
        // would throw InvalidCastException.
        var Identliste = identmanager.GetIdentsByType<IIdent>(true, IdentSearchMode.IncludingSubTypes);
        foreach (IdentBl.Ident identRow in Identliste)
        {
          if (scope == OperandScope.Undefined || identRow.Scope == scope)
          {
            // When the key factory returns null, the ident has no symbolic key and is never
            // compared.
            var key = identRow.BaseIdentManagerPrivate.SymbolKeyFactory.CreateFromIdent(identRow);

            if (key != null)
            {
              // The ident seen first keeps its entry, so each later collision is paired with it.
              // For example, three idents A, B and C with one key give the pairs [A,B] and [A,C],
              // and that key is added to duplicateSymbolicKey twice. This keeps both lists the
              // same length with matching indexes.
              if (symbolicDictionary.ContainsKey(key))
              {
                IIdent[] Duplikat = new IIdent[2];
                Duplikat[0] = symbolicDictionary[key];
                Duplikat[1] = identRow;
                duplicateIdent.Add(Duplikat);
                duplicateSymbolicKey.Add(key);
                success = false;
              }
              else
              {
                symbolicDictionary.Add(key, identRow);
              }
            }
          }
        }
      }

      return success;
    }
  }

  /// <summary>
  /// Check-only ident manager whose dictionaries come from a full storage load into a new
  /// CheckPersDictFacade.
  /// </summary>
  internal class CheckIdentManager : Workflow.IdentManager
  {


    #region Constructor

    public CheckIdentManager(ICoreObject theBlock,
                                Func<IRequiredServices_ForBaseIdentManager> getRequiredServicesFunc) :
      base(theBlock, getRequiredServicesFunc)
    {
    }

    #endregion Constructor
    /// <summary>
    /// The steps run in a fixed order. The ident factory is created first, then the full load runs
    /// so that GetStoredIdents returns every persisted ident. Each ident is then added by RefId to
    /// a new CheckPersDictFacade, which only afterwards replaces IdentDictionaryFacade. The
    /// repository and the XRef location steps run last and work on the filled facade.
    /// </summary>
    internal void InitCheckIdentManager()
    {
      m_IdentFactory = new IdentFactory.IdentFactory(this, m_AlarmService);

      var checkNewFactory = new CheckPersDictFacade(true);
      StorageManager.PerformFullLoad();
      foreach (IIdent ident in StorageManager.GetStoredIdents())
      {
        ((IdentBl.Ident) ident).AddToRefIdDictionary(checkNewFactory);
      }
      IdentDictionaryFacade = checkNewFactory;

      // The repository receives GetRequiredServices as a delegate. Inside it, the dictionary
      // facade is reached through a lambda, so each call reads the current value of
      // IdentDictionaryFacade.
      IdentRepository = Administration.IdentRepository.Create(GetRequiredServices);

      InitializeExternalXRefLocationManagerWithImData();
      FillInitialXRefLocations();
    }

    private IRequiredServicesForIdentAdministration GetRequiredServices()
    {
      // getIdentFunc forwards each reference to this manager's Get, so the repository's lookups
      // resolve against the idents loaded here.
      return new IdentRepositoryContainer(
        getIdentFunc: reference => Get (reference),
        getDictionaryFacadeFunc: ( () => IdentDictionaryFacade  ),
        extractionInterface: ExtractionInterface,
        symbolKeyFactory: SymbolKeyFactory);
    }

    private IIdentAdministrationFacade GetIdentDictionaryFacade()
    {
      return IdentDictionaryFacade;
    }
  }



  /// <summary>
  /// Finds user RefIds in a container's fixed index link collections whose linked external object
  /// is missing.
  /// </summary>
  internal sealed class CheckMissingExternalObject
  {
    private readonly Interfaces.IIdentManagerConsistencyLogger m_Logger;

    /// <summary>
    /// A null logger is rejected here, so the logging calls later need no null test.
    /// </summary>
    internal CheckMissingExternalObject (Interfaces.IIdentManagerConsistencyLogger logger)
    {
      if (logger == null)
      {
        throw new ArgumentNullException("logger");
      }

      m_Logger = logger;
    }

    internal bool Check (ICoreObject coreObject)
    {
      if (coreObject == null)
      {
        throw new ArgumentNullException("coreObject");
      }

      bool success = true;

      var identContainers = coreObject.EnumerateLinkedObjects_ThenDispose(IdentContainerData.CoreObject2IdentContainer);
      foreach(var identContainer in identContainers )
      {
        FixedIndexLinkCollectionService filcService = LoadFilcService(identContainer);

        // A container with an empty link payload yields null and is skipped without changing
        // success.
        if (filcService != null)
        {
          // The four relations are checked in turn, with success passed through each call. Once
          // one call returns false, the later calls keep it false while still logging their own
          // missing links.
          success = LogErrorWhenExternalLinkIsEmpty(filcService, RelationIdentifier.UserObjects, identContainer, success);
          success = LogErrorWhenExternalLinkIsEmpty(filcService, RelationIdentifier.Tags, identContainer, success);
          success = LogErrorWhenExternalLinkIsEmpty(filcService, RelationIdentifier.UserConstants, identContainer, success);
          success = LogErrorWhenExternalLinkIsEmpty(filcService, RelationIdentifier.LibraryBlocks, identContainer, success);
        }
      }

      return success;
    }

    /// <summary>
    /// Returns the incoming success unchanged when every user of the relation resolves to an
    /// object, and false otherwise. It does not stop at the first missing link, so each missing
    /// link is logged.
    /// </summary>
    private bool LogErrorWhenExternalLinkIsEmpty(FixedIndexLinkCollectionService filcService, RelationIdentifier relationIdentifier, ICoreObject identContainer, bool success)
    {
      IFixedIndexLinkCollectionHandler filc = filcService.GetFixedIndexLinkCollectionHandler(relationIdentifier);

      foreach (RefId userRefId in filc.GetAllUsers())
      {
        var externalObject = GetExternalObjectForRefId(filc, relationIdentifier, userRefId, identContainer);

        if(externalObject == null)
        {
          LogMissingLinkIsDetected((int)userRefId);
          success = false;
        }
      }

      return success;
    }

    /// <summary>
    /// The container's FilcMetaPayload stream is loaded as XML, with the ns prefix bound to the
    /// payload schema namespace. It is then read into a new FixedIndexLinkCollectionService built
    /// on the same storage object.
    /// </summary>
    private FixedIndexLinkCollectionService LoadFilcService(ICoreObject identContainer)
    {
      ManagerStorageObjectUsingObjectFrame imStorageObject = new ManagerStorageObjectUsingObjectFrame(identContainer);
      System.IO.Stream stream = imStorageObject.FilcMetaPayload;
      // Null here tells Check to skip this container.
      if (stream.Length == 0)
      {
        return null;
      }

      Siemens.Automation.Basics.Xml.SecureXmlDocument xmlDocument = new Siemens.Automation.Basics.Xml.SecureXmlDocument();
      xmlDocument.Load((stream).GetXmlReader());

      System.Xml.XmlNamespaceManager xmlNamespaceManager = new System.Xml.XmlNamespaceManager(xmlDocument.NameTable);
      xmlNamespaceManager.AddNamespace("ns", "http://schemas.siemens.com/Welrator/ES/14/IdentManager/ICFilcMetaPayload.xsd");

      FixedIndexLinkCollectionService filcService = new FixedIndexLinkCollectionService (imStorageObject);
      filcService.ReadMetaInformation(xmlDocument, xmlNamespaceManager);

      return filcService;
    }

    private ICoreObject GetExternalObjectForRefId(IFixedIndexLinkCollectionHandler filcUserObjectsHandler, RelationIdentifier relationIdentifier, RefId userRefId, ICoreObject identContainer)
    {
      // The handler maps the user RefId to the index of its linked object. FixedIndex pairs that
      // index with the relation, and the relation is then converted to the object-frame relation
      // id that GetLinkedObjects expects.
      int userIndex = filcUserObjectsHandler.GetIndexOfLinkedObjectForIdent(userRefId);

      FixedIndex fixedIndex = FixedIndex.FromIndexAndRelation(relationIdentifier, userIndex);

      // The collection is disposed when the using block ends, after the indexed element has been
      // read. The caller treats a null element as a missing link.
      using (ICoreObjectCollection collection = identContainer.GetLinkedObjects(Model2OF.RelationIdentifier2RelationId(fixedIndex.Relation)))
      {
        return collection[userIndex];
      }
    }

    private void LogMissingLinkIsDetected(int refId)
    {
      m_Logger.LogCheckError_FixedIndexLinkCollection_HasNoLinkToBlock(refId);
    }
  }


  /// <summary>
  /// Dictionary facade for the check that installs a CheckPersIdentFacade as its persistent
  /// dictionary.
  /// </summary>
  internal class CheckPersDictFacade : IdentDictionaryFacade
  {
    internal CheckPersDictFacade (bool isPersistentFacade) : base (isPersistentFacade)
    {
      m_PersIdentDictionary = new CheckPersIdentFacade();
    }
  }

  /// <summary>
  /// All structures start empty, so only the idents added during InitCheckIdentManager are present.
  /// The symbolic dictionary uses the same key comparer as CheckSymbolicDictionary, with an initial
  /// capacity of 100.
  /// </summary>
  internal sealed class CheckPersIdentFacade : PersIdentDictionaryFacade
  {
    public CheckPersIdentFacade()
    {
      m_RefIdHt = new Dictionary<int, IIdent>();
      m_SymbolicDictionary = new Dictionary<ISymbolicDictionaryKey, IIdent>(100, SymbolicDictionaryKey_Comparer.Instance);

      m_ConstDbAccesses = new Dictionary<int, IList<IIdent>>();

      m_TypeTree = new IdentManagerTypeTree();
      m_InterfaceAccTree = new InterfaceAccessTree();
      m_SimaticStorageTree = new SimaticStorageTree();
    }
  }
}
