/*
 * Rebuilds engineering-side objects in the offline target from objects read off a controller, each
 * wrapped in an IAsDataMapper. CreateBlock picks a parent folder, makes the name unique, creates
 * the model object of the matching kind and, for OBs, creates its constants and event.
 * AdaptBlockInterface and AdaptBlock then fill that object from controller attributes: interface,
 * texts, memory sizes, binaries, compile units, idents, debug info and comments. AdaptBlock
 * consumes expando attributes it finds on the block and removes them. Other entry points run
 * extension hooks, link instance DBs to their types, and rebuild tags and global constants. Every
 * step reports through an Error: -3 for missing input, -21 when a regeneration step refuses the
 * data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator
{
    /// <summary>
    /// Abstract base for upload transformators. Subclasses supply AStoES, which fills an
    /// IInitializationData from a controller object; CreateEvent calls it again for the software
    /// event of an OB. All members share the load context, the IFR manager, the tag service and a
    /// lazily built type-info builder. Most work is reached through explicit
    /// IPlusTransformatorPrivate implementations, so callers use that interface and not this class
    /// directly.
    /// </summary>
    public abstract class PlusUploadAbstractTransformator : PlusAbstractTransformator, IPlusTransformatorPrivate
    {
        /// <summary>
        /// Cache behind TypeInfoBuilder. The single-argument constructor fills it at once. After
        /// the two-argument constructor it stays null until TypeInfoBuilder is first read.
        /// </summary>
        private Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspTypeInfos m_TypeInfoBuilder;
        /// <summary>
        /// Backing field of ConfiguredTypes. It is internal, so code elsewhere in the assembly can
        /// also write it directly without going through the property.
        /// </summary>
        internal Siemens.Automation.OMSPlus.Managed.GuardedObject m_configuredTypes;
        /// <summary>
        /// Backing field of PlcProgram. Like m_configuredTypes it is internal and reachable without
        /// the property.
        /// </summary>
        internal Siemens.Automation.OMSPlus.Managed.GuardedObject m_plcProgram;
        /// <summary>
        /// Session given at construction. ClientSession only falls back to it when the load context
        /// has no connection session.
        /// </summary>
        private readonly Siemens.Automation.OMSPlus.Managed.ClientSession m_ClientSession;

        /// <summary>
        /// Forwards to the load context, so it follows whatever RID service that context holds at
        /// the moment of the call.
        /// </summary>
        protected Siemens.Welrator.PlcLanguages.Online.RidService.IRidService RidService => this.LoadContext.RidService;

        /// <summary>
        /// Explicit interface implementation. It exposes the private LoadContext to code that only
        /// holds IPlusTransformatorPrivate.
        /// </summary>
        Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext IPlusTransformatorPrivate.LoadContext
        {
            get
            {
                return this.LoadContext;
            }
        }

        /// <summary>
        /// Set once by either constructor. Both constructors read loadContext.LoadContextData right
        /// away, so loadContext must not be null.
        /// </summary>
        private Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext LoadContext { get; }

        /// <summary>
        /// Builder for controller tag IFRs, used by CreateTags. It is created on demand from the
        /// load context and its working context.
        /// </summary>
        internal Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspTypeInfos TypeInfoBuilder
        {
            get
            {
                // The first read creates the builder and stores it in m_TypeInfoBuilder. Every
                // later read returns that same instance.
                return this.m_TypeInfoBuilder ?? (this.m_TypeInfoBuilder = new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspTypeInfos(this.LoadContext, this.LoadContext.WorkingContext));
            }
        }

        /// <summary>
        /// Captured once from loadContext.LoadContextData during construction. It is not looked up
        /// again through LoadContext later.
        /// </summary>
        internal Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContextData LoadContextData { get; }

        /// <summary>
        /// Explicit interface accessor for the private IFR manager, so helpers such as
        /// SystemLibraryFactory can reach it through the interface.
        /// </summary>
        Siemens.Welrator.Lang.BlockLogic.DOL.Online.IIFRManagerOnlineInternal IPlusTransformatorPrivate.IfrManagerOnline
        {
            get
            {
                return this.IfrManagerOnline;
            }
        }

        /// <summary>
        /// Only the single-argument constructor sets this. With the two-argument constructor it
        /// stays null, so the methods that recreate or uncompress IFR data (RecreateIfr,
        /// SetCoreText's callers, AdaptBlockInterface, AdaptBlock, CreateConstants) rely on the
        /// single-argument constructor.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.Online.IFRManagerOnline IfrManagerOnline { get; }

        /// <summary>
        /// Loaded through the DLC manager with an "as" cast, so it is null when the loaded service
        /// does not implement ITagService. CreateTags checks for null before every use. The
        /// two-argument constructor leaves it null as well.
        /// </summary>
        internal Siemens.Automation.DomainServices.ITagService TagService { get; }

        /// <summary>
        /// Read/write wrapper around m_configuredTypes. Nothing in this class reads it.
        /// </summary>
        internal Siemens.Automation.OMSPlus.Managed.GuardedObject ConfiguredTypes
        {
            get
            {
                return this.m_configuredTypes;
            }

            set
            {
                this.m_configuredTypes = value;
            }
        }

        /// <summary>
        /// Read/write wrapper around m_plcProgram. Nothing in this class reads it.
        /// </summary>
        internal Siemens.Automation.OMSPlus.Managed.GuardedObject PlcProgram
        {
            get
            {
                return this.m_plcProgram;
            }

            set
            {
                this.m_plcProgram = value;
            }
        }

        /// <summary>
        /// Prefers the session of the live load connection. For example, if
        /// LoadContext.LoadConnection is null, or its ClientSession is null, the null-conditional
        /// chain yields null and the session stored at construction is returned. Otherwise the
        /// connection's session wins, even when it differs from m_ClientSession.
        /// </summary>
        internal Siemens.Automation.OMSPlus.Managed.ClientSession ClientSession => this.LoadContext?.LoadConnection?.ClientSession ?? this.m_ClientSession;

        /// <summary>
        /// Lightweight constructor. It stores the given session and the context, but leaves
        /// IfrManagerOnline and TagService null and defers TypeInfoBuilder creation.
        /// </summary>
        internal PlusUploadAbstractTransformator(
          Siemens.Automation.OMSPlus.Managed.ClientSession clientSession,
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext loadContext)
        {
            this.m_ClientSession = clientSession;
            this.LoadContext = loadContext;
            this.LoadContextData = loadContext.LoadContextData;
        }

        /// <summary>
        /// Full constructor. It takes the session from the load connection and builds the IFR
        /// manager, the type-info builder and the tag service eagerly. The IFR-based upload steps
        /// depend on these members.
        /// </summary>
        internal PlusUploadAbstractTransformator(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext loadContext)
        {
            // Dereferences LoadConnection directly, so this constructor requires the context to
            // already have a connection.
            this.m_ClientSession = loadContext.LoadConnection.ClientSession;
            this.LoadContext = loadContext;
            this.LoadContextData = loadContext.LoadContextData;
            this.m_TypeInfoBuilder = new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OmspTypeInfos(this.LoadContext, this.LoadContext.WorkingContext);
            this.IfrManagerOnline = new Siemens.Welrator.PlcLanguages.BlockLogic.Online.IFRManagerOnline(loadContext.WorkingContext);
            // The service name is a DLC key. The "as" cast turns a missing or differently typed
            // service into null rather than an exception.
            this.TagService = loadContext.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.TagService") as Siemens.Automation.DomainServices.ITagService;
        }

        /// <summary>
        /// Default transform that does nothing. It returns a freshly constructed Error, the same
        /// starting value the other methods return when no step fails.
        /// </summary>
        internal virtual Siemens.Automation.OMSPlus.Managed.Error Transform()
        {
            return new Siemens.Automation.OMSPlus.Managed.Error();
        }

        /// <summary>
        /// Implemented by subclasses to copy a controller object's attributes into esInitializer.
        /// CreateEvent depends on this to turn an OB's software event into initializer data.
        /// </summary>
        public abstract Siemens.Automation.OMSPlus.Managed.Error AStoES(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer);

        /// <summary>
        /// Finds the offline folder that should hold the uploaded object. First it asks the
        /// software-unit online cache of the online target for a matching parent. If that yields
        /// nothing, it derives a system folder id from a folder attribute of the controller object
        /// and resolves that id in the offline target. The returned Error only fails for a null
        /// splAsObject, in which case appropriateFolder is null and CompleteCode is -3.
        /// </summary>
        private Siemens.Automation.OMSPlus.Managed.Error GetAppropriateFolder(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          Siemens.Automation.ObjectFrame.ICoreObject onlineCoreObject,
          out Siemens.Automation.ObjectFrame.ICoreObject appropriateFolder)
        {
            var error = new Siemens.Automation.OMSPlus.Managed.Error();
            if (splAsObject == null)
            {
                appropriateFolder = (Siemens.Automation.ObjectFrame.ICoreObject)null;
                error.CompleteCode = -3L;
                return error;
            }
            // Folder lookups always resolve against the offline target. The online target is only
            // used to locate the unit cache service.
            var offlineTarget = this.LoadContext.LoadConnection.OfflineTarget;
            var onlineTarget = ((Siemens.Welrator.PlcLanguages.Utilities.IIecplTargetFacade)this.LoadContext.IecplFacade).GetControllerTarget(onlineCoreObject);
            Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitOnlineCache unitCache = ((Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionServiceFacade)this.LoadContext.CoreExtensionFacade).GetUnitService<Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitOnlineCache>(onlineTarget);
            // A missing unit cache is not an error. appropriateFolder just stays null and the
            // system-folder path below is taken.
            appropriateFolder = unitCache != null ? unitCache.GetAppropiateParent(offlineTarget, onlineCoreObject) : (Siemens.Automation.ObjectFrame.ICoreObject)null;
            if (appropriateFolder != null)
                return error;
            // The block class decides which attribute holds the folder data, and which default
            // folder applies if that data is missing.
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType = this.GetBlockType(splAsObject);
            Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult dataResult;
            byte[] folderData;
            // UDTs keep their folder information under a different attribute id than all other
            // block classes, so two separate reads exist.
            if (blockType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT)
            {
                ValueTuple<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult, byte[]> valueTuple = splAsObject.TryGetData<byte[]>(4578U);
                dataResult = valueTuple.Item1;
                folderData = valueTuple.Item2;
            }
            else
            {
                ValueTuple<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult, byte[]> valueTuple = splAsObject.TryGetData<byte[]>(8061U);
                dataResult = valueTuple.Item1;
                folderData = valueTuple.Item2;
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.SystemfolderId id;
            // A failed read and an empty byte array are handled the same way, and both get a
            // default folder by block class. For example, an FC with no folder data ends up in
            // ProgramBlocks, a UDT in UserDataTypes, and an object of Undefined class in
            // TechnologyObjects.
            if (dataResult.Failed || folderData.Length == 0)
            {
                if (blockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Undefined)
                    id = Siemens.Welrator.PlcLanguages.BlockLogic.SystemfolderId.TechnologyObjects;
                else if (blockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT)
                    id = Siemens.Welrator.PlcLanguages.BlockLogic.SystemfolderId.UserDataTypes;
                else
                    id = Siemens.Welrator.PlcLanguages.BlockLogic.SystemfolderId.ProgramBlocks;
                // Resets the result so that the missing folder data does not surface as a failure
                // to CreateBlock.
                error = new Siemens.Automation.OMSPlus.Managed.Error();
            }
            else
            {
                // The folder id is taken from the byte at index 12 of the folder data and cast
                // straight to SystemfolderId. The array must therefore be at least 13 bytes long
                // whenever it is not empty.
                id = (Siemens.Welrator.PlcLanguages.BlockLogic.SystemfolderId)folderData[12];
                // A Global folder id is not used as a target. Such objects are placed under
                // ProgramBlocks instead.
                if (id == Siemens.Welrator.PlcLanguages.BlockLogic.SystemfolderId.Global)
                    id = Siemens.Welrator.PlcLanguages.BlockLogic.SystemfolderId.ProgramBlocks;
            }
            // Resolves the chosen id to the actual folder object in the offline target through the
            // system folder service.
            appropriateFolder = ((Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLSystemfolderIdentifier)this.LoadContext.WorkingContext.DlcManager.Load("PlcLanguages.Blocklogic.SystemfolderService")).GetFolderFromId(offlineTarget, id);
            return error;
        }

        /// <summary>
        /// Creates the offline object for one uploaded controller object. Both splAsObject and
        /// esInitializer are required, otherwise CompleteCode is -3. If no folder is passed in, one
        /// is determined first. The name in esInitializer is then made unique in that folder,
        /// create parameters are derived, and CreateEsObject builds the object. esObject stays null
        /// on every early return.
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Error IPlusTransformatorPrivate.CreateBlock(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          Siemens.Automation.ObjectFrame.ICoreObject onlineCoreObject,
          Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer,
          Siemens.Automation.ObjectFrame.ICoreObject appropriateFolder,
          Guid multiUserGuid,
          out Siemens.Automation.ObjectFrame.ICoreObject esObject)
        {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();
            esObject = (Siemens.Automation.ObjectFrame.ICoreObject)null;
            if (splAsObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (esInitializer == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            // A caller-supplied folder is used as is. Only a null folder triggers the lookup, and
            // a failed lookup stops creation.
            if (appropriateFolder == null)
            {
                error = this.GetAppropriateFolder(splAsObject, onlineCoreObject, out appropriateFolder);
                if (error.Failed)
                    return error;
            }
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType = this.GetBlockType(splAsObject);
            Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology technology;
            // SetUniqueName may rewrite the Name attribute inside esInitializer. It also reports
            // the DB technology that CreateEsObject uses to choose the object type.
            this.SetUniqueName(esInitializer, appropriateFolder, blockType, out technology);
            // Create parameters are read from esInitializer only after the name adjustment, so
            // they carry the final name.
            Siemens.Automation.ObjectFrame.ICreateParams createParams = this.GetCreateParams(esInitializer, multiUserGuid);
            // For OBs, CreateEsObject also creates constants and the event, so its Error can come
            // from CreateEvent.
            return this.CreateEsObject(splAsObject, appropriateFolder, out esObject, technology, createParams, blockType);
        }

        /// <summary>
        /// Builds the ObjectFrame create parameters from the initializer. Name uniqueness is
        /// switched off because CreateBlock has already run SetUniqueName. A multi-user GUID is
        /// applied only when it is set, and a combined custom initializer is attached only when at
        /// least one exists.
        /// </summary>
        private Siemens.Automation.ObjectFrame.ICreateParams GetCreateParams(
          Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer,
          Guid multiUserGuid)
        {
            Siemens.Automation.ObjectFrame.ICreateParams createParams = esInitializer.GetCreateParams();
            createParams.MakeUnique = false;
            // Guid.Empty means no multi-user identity was given, so the GUID chosen by the
            // initializer is kept.
            if (multiUserGuid != Guid.Empty)
                createParams.Guid = multiUserGuid;
            // All custom initializers are wrapped together in one TransformatorObjectInitializer.
            // With an empty sequence the create parameters keep their own CustomInitializer.
            if (esInitializer.CustomInitializers.FirstOrDefault<Siemens.Welrator.PlcLanguages.BlockLogic.ICustomObjectInitializer>() != null)
                createParams.CustomInitializer = new TransformatorObjectInitializer(esInitializer.CustomInitializers);
            return createParams;
        }

        /// <summary>
        /// Picks the model type to instantiate. Single- and multi-instance technology DBs become
        /// technological data blocks, UDTs user types, GlobalDBs data blocks, and everything else
        /// code blocks. Only OBs go on to create constants and an event, so for every other kind
        /// the returned Error is always the fresh one created at the start.
        /// </summary>
        private Siemens.Automation.OMSPlus.Managed.Error CreateEsObject(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          Siemens.Automation.ObjectFrame.ICoreObject appropriateFolder,
          out Siemens.Automation.ObjectFrame.ICoreObject esObject,
          Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology technology,
          Siemens.Automation.ObjectFrame.ICreateParams createParams,
          Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType)
        {
            var error = new Siemens.Automation.OMSPlus.Managed.Error();
            // Technology is checked before the block class, so a GlobalDB with SingleInstance or
            // MultiInstance technology goes down this branch and never becomes a plain data block.
            if (technology == global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology.SingleInstance || technology == global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology.MultiInstance)
            {
                Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLSystemfolderIdentifier libraryService = (Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLSystemfolderIdentifier)this.LoadContext.WorkingContext.DlcManager.Load("PlcLanguages.Blocklogic.SystemfolderService");
                Siemens.Automation.ObjectFrame.ICoreObject folderFromId = libraryService.GetFolderFromId(this.LoadContext.LoadConnection.OfflineTarget, global::Siemens.Welrator.PlcLanguages.BlockLogic.SystemfolderId.TechnologyObjects);
                // Chooses between the folder found earlier and the TechnologyObjects system
                // folder. The selection rule belongs to
                // FolderUtilities.SelectApplicableParentFolder.
                appropriateFolder = global::Siemens.Welrator.Lang.Folders.FolderUtilities.SelectApplicableParentFolder(appropriateFolder, folderFromId);
                esObject = global::Siemens.Welrator.Lang.Model.Blocks.TechnologicalDataBlockData.CreateInstance(appropriateFolder.Context, appropriateFolder, createParams);
            }
            else if (blockType == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT)
            {
                esObject = global::Siemens.Welrator.Lang.Model.Blocks.UserTypeData.CreateInstance(appropriateFolder.Context, appropriateFolder, createParams);
            }
            else if (blockType == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.GlobalDB)
            {
                esObject = global::Siemens.Welrator.Lang.Model.Blocks.DataBlockData.CreateInstance(appropriateFolder.Context, appropriateFolder, createParams);
            }
            else
            {
                // FB, FC, OB and Undefined all become code blocks here.
                esObject = global::Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.CreateInstance(appropriateFolder.Context, appropriateFolder, createParams);
                if (blockType == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB)
                {
                    // Constants are created before the event, and any failure from
                    // CreateObConstants is not reported. Only CreateEvent's Error is returned.
                    this.CreateObConstants(esObject);
                    error = this.CreateEvent(splAsObject, esObject);
                }
            }
            return error;
        }

        /// <summary>
        /// Ensures the initializer's Name is unique in the target folder and reports the DB
        /// technology. The technology is Normal for every class except GlobalDB, where it is read
        /// from the initializer's Technology attribute and converted. If the name is already
        /// unique, the initializer is left unchanged.
        /// </summary>
        private void SetUniqueName(
          Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer,
          Siemens.Automation.ObjectFrame.ICoreObject appropriateFolder,
          Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass blockType,
          out Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology technology)
        {
            technology = global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology.Normal;
            if (blockType == global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.GlobalDB)
            {
                esInitializer.GetAttributeValue<Siemens.Welrator.Lang.Model.Blocks.DataBlockTechnology>(typeof(Siemens.Welrator.Lang.Model.Blocks.IGeneralDataBlockSourceData), "Technology", out var modelTechnology);
                technology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion.ToBlockHandlingTechnology(modelTechnology);
            }
            string result;
            esInitializer.GetAttributeValue<string>(typeof(Siemens.Automation.ObjectFrame.ICoreAttributes), "Name", out result);
            Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService blocksFactoryLegacy = CoreExtensions.GetCommonService<Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService>(appropriateFolder);
            // The uniqueness test always uses Normal technology, while the replacement name below
            // is generated with the real technology. For example, a technology DB whose name is
            // free under Normal keeps its name, and GetUniqueName is never called for it.
            if (blocksFactoryLegacy.IsNameUnique(appropriateFolder, result, new Siemens.Welrator.PlcLanguages.BlockLogic.ExtendedBlockType(blockType, Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology.Normal), Siemens.Automation.ObjectFrame.NameService.TRefBehaviour.Specific))
                return;
            result = blocksFactoryLegacy.GetUniqueName(appropriateFolder, result, new Siemens.Welrator.PlcLanguages.BlockLogic.ExtendedBlockType(blockType, technology));
            // Writes the new name back into the initializer. GetCreateParams then picks it up
            // through esInitializer.GetCreateParams.
            esInitializer.SetAttributeValue(typeof(Siemens.Automation.ObjectFrame.ICoreAttributes), "Name", result);
        }

        /// <summary>
        /// Reads the sparse array attribute aid and turns each element into an IFR string,
        /// appending the non-empty ones to ifrStrings. The aid also selects the dictionary type
        /// used for recreation: 2533 network, 2546 instance and operand types, 2584 network
        /// comments, 2585 network titles, and any other aid block IFR.
        /// </summary>
        private Siemens.Automation.OMSPlus.Managed.Error RecreateIfr(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          uint aid,
          List<string> ifrStrings)
        {
            Siemens.Automation.OMSPlus.Managed.Value result;
            Siemens.Automation.OMSPlus.Managed.Error error = splAsObject.GetAttribute(aid, out result);
            // The using disposes the attribute value on every path, including the failure return
            // right after it.
            using (result)
            {
                if (error.Failed)
                    return error;
                using (Siemens.Automation.OMSPlus.Managed.ArrayValueIterator iter = new Siemens.Automation.OMSPlus.Managed.ArrayValueIterator())
                {
                    error = iter.SetIteratingValue((Siemens.Automation.OMSPlus.Managed.IValue)result);
                    if (error.Failed)
                        return error;
                    // The iterator walks the element keys of the array value. Each pass ends with
                    // iter.Next(), including the skip branch, so the loop cannot stall on one
                    // element.
                    while (!iter.Done())
                    {
                        Siemens.Welrator.PlcLanguages.PLInterface.DictTypes type;
                        switch (aid)
                        {
                            case 2533:
                                // Element keys are unsigned. Casting to int makes any key with the
                                // top bit set negative, and such elements are skipped for aid 2533
                                // only. For example, key 0x80000001 becomes negative and is passed
                                // over, while key 3 is processed.
                                if ((int)iter.ElementKey < 0)
                                {
                                    iter.Next();
                                    continue;
                                }
                                type = Siemens.Welrator.PlcLanguages.PLInterface.DictTypes.THT_NETWORK_IFR;
                                break;
                            case 2546:
                                type = Siemens.Welrator.PlcLanguages.PLInterface.DictTypes.THT_INSTOP_TYPES_IFR;
                                break;
                            case 2584:
                                type = Siemens.Welrator.PlcLanguages.PLInterface.DictTypes.THT_NETWORK_COMMENT_IFR;
                                break;
                            case 2585:
                                type = Siemens.Welrator.PlcLanguages.PLInterface.DictTypes.THT_NETWORK_TITLE_IFR;
                                break;
                            default:
                                type = Siemens.Welrator.PlcLanguages.PLInterface.DictTypes.THT_BLOCK_IFR;
                                break;
                        }
                        // Recreation reads from the whole array value at the current element key.
                        // Null or empty results are dropped, so ifrStrings can end up shorter than
                        // the number of array elements.
                        string str = this.IfrManagerOnline.RecreateSparseArrayIFR(result, type, iter.ElementKey);
                        if (!string.IsNullOrEmpty(str))
                            ifrStrings.Add(str);
                        iter.Next();
                    }
                }
                return error;
            }
        }

        /// <summary>
        /// Copies the system library objects behind one instruction ident into the project. It is
        /// used only for usages whose implementation comes from the system library or from a linked
        /// external library. Lookup is by "VGUID:" plus the instruction's version id in the System
        /// namespace. If no library element is found, nothing is copied for that location.
        /// </summary>
        private static void CopySfxPartsToProject(
          Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction instructionIdent,
          Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROLibraryService libraryService,
          Siemens.Automation.ObjectFrame.ICoreObject target)
        {
            foreach (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation location in instructionIdent.Locations)
            {
                // The null-conditional chain makes a usage with no entry for this network and UId
                // yield null, and such locations are skipped.
                global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstructionImplementationDetails implementationDetails = instructionIdent.GetInstructionUsageForLocation(location.NetId, location.UId)?.InstructionImplementation.GetImplementationDetails();
                // The same copy is attempted once per qualifying location. An instruction used in
                // several places therefore triggers several lookups and copies.
                if (implementationDetails != null && implementationDetails.Implementation == global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TypeOfInstructionImplementation.OriginSystemLibrarian || implementationDetails != null && implementationDetails.Implementation == global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TypeOfInstructionImplementation.LinkedExternalLibrary)
                {
                    Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROLibraryElement ple = libraryService.FindPlcLibraryElement("VGUID:" + instructionIdent.VersionId.ToString(), target, LibraryElementNamespace.System);
                    if (ple != null)
                        libraryService.CopyPlcLibraryObjectToProject(ple, target, false);
                }
            }
        }

        /// <summary>
        /// Walks all instruction idents of the ident manager and copies their library parts into
        /// the target of esObject. A null ident manager ends the call at once, and null entries in
        /// the ident list are filtered out.
        /// </summary>
        internal void ResolveSfxInstructions(
          Siemens.Automation.ObjectFrame.ICoreObject esObject,
          Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal identManager)
        {
            if (identManager == null)
                return;
            IEnumerable<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> identsByType = identManager.GetIdentsByType(typeof(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction));
            Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROLibraryService commonService = CoreExtensions.GetCommonService<Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROLibraryService>(esObject);
            Siemens.Automation.ObjectFrame.ICoreObject target = esObject.GetTarget();
            foreach (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction identInfo in identsByType.Cast<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction>().Where<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction>((Func<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInstruction, bool>)(instructionIdent => instructionIdent != null)))
                PlusUploadAbstractTransformator.CopySfxPartsToProject(identInfo, commonService, target);
        }

        /// <summary>
        /// Rebuilds idents from the cross-reference IFR string and returns the operand update info
        /// in mergedIdents. Empty input counts as success with an empty list, and a missing XML
        /// export/import service is the only false result. After a successful import the library
        /// parts of the referenced instructions are copied, and mergedIdents is never returned as
        /// null.
        /// </summary>
        private bool Regenerate_Idents(
          string intRefData,
          Siemens.Welrator.PlcLanguages.BlockLogic.IBlock iecplObject,
          out IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo> mergedIdents)
        {
            mergedIdents = (IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>)new List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>();
            // The cast to the internal interface is unconditional, so iecplObject.IdentManager
            // must implement IIdentManager.
            Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager = (Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)iecplObject.IdentManager;
            Siemens.Welrator.Lang.IdentManager.DOLInternal.ExportImport.IIdentManagerExportImportInternal exportImport = identManager.XmlExportImport;
            if (string.IsNullOrEmpty(intRefData))
                return true;
            // KeepConnectors is passed as the import flag. The method can set mergedIdents to
            // null, which is repaired a few lines below.
            if (exportImport != null)
                ((Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport.IIdentManagerExportImport)exportImport).GetIdentsForXmlOnline(intRefData, out mergedIdents, Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport.ImportExportFlags.KeepConnectors);
            else
                return false;
            // Runs only after the ident import, so the newly imported instruction idents are
            // included.
            this.ResolveSfxInstructions(iecplObject.CoreObject, identManager);
            if (mergedIdents == null)
                mergedIdents = (IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>)new List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>();
            return true;
        }

        /// <summary>
        /// Replaces all compile units of a code block with the networks described in
        /// bodyDescription. Existing units are deleted first, so a null or empty body leaves the
        /// block with no units and still returns true. The IFR of each created unit is not applied
        /// here. It is returned in setIfrOfCompileUnitList so AdaptBlock can apply it later under
        /// an ident manager registration.
        /// </summary>
        private static bool Regenerate_CompileUnits(
          List<string> bodyDescription,
          Siemens.Automation.ObjectFrame.ICoreObject esObject,
          Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnitCollection compileUnits,
          out IList<SetIfrOfCompileUnit> setIfrOfCompileUnitList)
        {
            setIfrOfCompileUnitList = (IList<SetIfrOfCompileUnit>)new List<SetIfrOfCompileUnit>();
            compileUnits.DeleteAll();
            if (bodyDescription == null || bodyDescription.Count == 0)
                return true;
            IDictionary<int, string[]> sortedNetworks;
            IDictionary<int, System.Xml.Linq.XElement> extensionDataBags;
            // Parsing fails as a whole (false) when protection and body content do not match. No
            // unit is inserted in that case, but the deletion above has already happened.
            if (!PlusUploadAbstractTransformator.ReadNetworks(bodyDescription, esObject.GetCoreAttributes(), out sortedNetworks, out extensionDataBags))
                return false;
            return PlusUploadAbstractTransformator.InsertCompileUnits(compileUnits, esObject.GetCoreAttributes(), sortedNetworks, extensionDataBags, setIfrOfCompileUnitList);
        }

        /// <summary>
        /// Creates one compile unit per parsed network in position order and appends it to the
        /// collection. Keys are visited from 1 up to the number of entries, so only positions
        /// inside that range are taken: with keys 1 and 5, Count is 2 and only key 1 is inserted. A
        /// builder that returns null, or a failed insert, ends the method with false.
        /// </summary>
        private static bool InsertCompileUnits(
          Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnitCollection compileUnits,
          Siemens.Automation.ObjectFrame.ICoreAttributes coreAttributes,
          IDictionary<int, string[]> sortedNetworks,
          IDictionary<int, System.Xml.Linq.XElement> extensionDataBags,
          IList<SetIfrOfCompileUnit> setIfrOfCompileUnitList)
        {
            for (int key = 1; key <= sortedNetworks.Count; ++key)
            {
                string[] network;
                if (sortedNetworks.TryGetValue(key, out network))
                {
                    // The array layout is fixed by ReadNetworks: 0 RefID, 1 language, 2
                    // programming context, 3 mnemonic, 4 network XML, 5 debug info.
                    string refId = network[0];
                    string lang = network[1];
                    string programmingContext = network[2];
                    string networkXml = network[4];
                    string debugInfo = network[5];
                    // RefID must be a decimal integer and lang must be a ProgrammingLanguage
                    // member name. Otherwise Convert.ToInt32 or Enum.Parse throws instead of
                    // returning false.
                    int unitId = Convert.ToInt32(refId);
                    Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage result = (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)Enum.Parse(typeof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage), lang);
                    Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit instance = ((Siemens.Welrator.Lang.Blocks.DOLInternal.ICompileUnitCollectionInternal)compileUnits).GetBuilderForXmlImport(unitId).SetProgrammingContext(programmingContext).SetLanguage(result).Instance;
                    if (instance == null)
                        return false;
                    // Protected blocks pass their protection mode and password on to each new unit
                    // before it is inserted.
                    if (coreAttributes.Protection != Siemens.Automation.ObjectFrame.ProtectionMode.None)
                        Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.SetProtection(instance.CoreObject, coreAttributes.Protection, coreAttributes.Password);
                    // Inserting at Count appends, so the units keep ascending position order. A
                    // unit that cannot be inserted is disposed, so no orphan is left behind.
                    if (!compileUnits.InsertCompileUnitAt(compileUnits.Count, instance))
                    {
                        ((IDisposable)instance).Dispose();
                        return false;
                    }
                    System.Xml.Linq.XElement element;
                    // Extension data bags were keyed by RefID during parsing, which is the same
                    // number as unitId here.
                    if (extensionDataBags.TryGetValue(unitId, out element))
                        Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders.DataBagHostSerializationSupport.Deserialize(instance, element);
                    // Network XML and debug info are only recorded here. They are applied later
                    // through the unit compiler in AdaptBlock.
                    setIfrOfCompileUnitList.Add(new SetIfrOfCompileUnit(instance, networkXml, debugInfo));
                }
            }
            return true;
        }

        /// <summary>
        /// Parses every XML string in bodyDescription and collects each Network element by
        /// position, with its attributes, body XML and debug info, plus any extension data bag
        /// keyed by RefID. Protection decides which bodies are accepted. A plain body on a
        /// protected block, or encrypted data on an unprotected one, makes the whole parse return
        /// false.
        /// </summary>
        private static bool ReadNetworks(
          IList<string> bodyDescription,
          Siemens.Automation.ObjectFrame.ICoreAttributes coreAttributes,
          out IDictionary<int, string[]> sortedNetworks,
          out IDictionary<int, System.Xml.Linq.XElement> extensionDataBags)
        {
            var settings = Siemens.Automation.Basics.Xml.SecureXmlReaderSettings.CreateXmlReaderSettings();
            // Character checking is switched off, so body content with characters that XML forbids
            // does not stop the read.
            settings.CheckCharacters = false;
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            sortedNetworks = (IDictionary<int, string[]>)new Siemens.Automation.Basics.Collections.Generic.PEDictionary<int, string[]>();
            extensionDataBags = (IDictionary<int, System.Xml.Linq.XElement>)new Siemens.Automation.Basics.Collections.Generic.PEDictionary<int, System.Xml.Linq.XElement>();
            foreach (string input in (IEnumerable<string>)bodyDescription)
            {
                // Each string gets its own reader, so the network counter and the extension bag
                // below restart for every string.
                System.Xml.XmlReader reader = System.Xml.XmlReader.Create((TextReader)new StringReader(input), settings);
                // Reset only once per input string. After a bag has been read, later Network
                // elements in the same string are also registered with that bag under their own
                // RefIDs.
                System.Xml.Linq.XElement extensionDataBag = (System.Xml.Linq.XElement)null;
                int networkCount = 0;
                while (reader.Read())
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Element && !(reader.Name != "Network"))
                    {
                        string lang = reader.GetAttribute("Lang");
                        string programmingContext = reader.GetAttribute("ProgrammingContext");
                        string mnemonic = reader.GetAttribute("Mnemonic");
                        string refId = reader.GetAttribute("RefID");
                        string netPos = reader.GetAttribute("NetPos");
                        string networkXml = (string)null;
                        string debugInfo = (string)null;
                        // ReadSubtree limits the inner loop to the current Network element, so the
                        // outer reader resumes after it.
                        System.Xml.XmlReader subtree = reader.ReadSubtree();
                        // ReadOuterXml, ReadStartElement and ReadSubtree already move the reader
                        // forward. The flag keeps the loop from calling Read again and skipping
                        // the node that follows a consumed element.
                        bool alreadyPositioned = true;
                        subtree.MoveToContent();
                        while (alreadyPositioned || subtree.Read())
                        {
                            alreadyPositioned = false;
                            if (subtree.NodeType == System.Xml.XmlNodeType.Element)
                            {
                                switch (subtree.Name)
                                {
                                    case "FlgNet":
                                    case "Effect":
                                    case "RootStatements":
                                    case "GraphStructure":
                                    case "BRIVOBEXSource":
                                    case "CauseGroups":
                                    case "Statements":
                                    case "Actions":
                                    case "EffectGroups":
                                    case "Cause":
                                        // Plain network bodies are refused for protected blocks,
                                        // which makes the whole parse fail.
                                        if (coreAttributes.Protection != Siemens.Automation.ObjectFrame.ProtectionMode.None)
                                            return false;
                                        networkXml = subtree.ReadOuterXml();
                                        alreadyPositioned = true;
                                        continue;
                                    // These also write networkXml. When a network holds several
                                    // recognised elements, the last one read wins.
                                    case "AddInfos":
                                    case "GlobalCalls":
                                        networkXml = subtree.ReadOuterXml();
                                        alreadyPositioned = true;
                                        continue;
                                    case "EncryptedData":
                                        // Encrypted data is only valid for protected blocks. An
                                        // unprotected block with encrypted content fails the
                                        // parse.
                                        if (coreAttributes.Protection == Siemens.Automation.ObjectFrame.ProtectionMode.None)
                                            return false;
                                        // An XML declaration is put in front of the encrypted
                                        // element's XML before it is stored.
                                        networkXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
                                        networkXml += subtree.ReadOuterXml();
                                        alreadyPositioned = true;
                                        continue;
                                    case "DebugInfo":
                                    case "UnitDebugInfo":
                                        debugInfo = subtree.ReadOuterXml();
                                        alreadyPositioned = true;
                                        continue;
                                    case "ExtensionDataBags":
                                        // The bag is loaded as an XElement from a nested subtree
                                        // reader and kept until this input string ends.
                                        extensionDataBag = System.Xml.Linq.XElement.Load(subtree.ReadSubtree());
                                        alreadyPositioned = true;
                                        continue;
                                    default:
                                        // An unknown element is not skipped as a whole. The reader
                                        // steps into it, so recognised elements nested inside are
                                        // still found.
                                        subtree.ReadStartElement();
                                        alreadyPositioned = true;
                                        continue;
                                }
                            }
                        }
                        // A missing, zero or already used NetPos is replaced by a running counter.
                        // For example, two networks without NetPos in one string get keys 1 and 2.
                        if (string.IsNullOrEmpty(netPos) || netPos.Equals("0") || sortedNetworks.ContainsKey(Convert.ToInt32(netPos)))
                        {
                            ++networkCount;
                            netPos = networkCount.ToString(CultureInfo.InvariantCulture);
                        }
                        // The element order here defines the indices that InsertCompileUnits
                        // reads.
                        sortedNetworks.Add(Convert.ToInt32(netPos), new string[6]
                        {refId, lang, programmingContext, mnemonic, networkXml, debugInfo});
                        if (extensionDataBag != null)
                            extensionDataBags.Add(Convert.ToInt32(refId), extensionDataBag);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Simpler rebuild used for global data blocks. All units are deleted, then every Network
        /// element becomes a unit whose Xml is set at once from its first child element. Nothing is
        /// deferred, no protection is applied and no debug info is read. bodyDescription must not
        /// be null, because Count is read without a null check.
        /// </summary>
        private static bool Regenerate_CompileUnits(
          List<string> bodyDescription,
          Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnitCollection compileUnits)
        {
            compileUnits.DeleteAll();
            if (bodyDescription.Count == 0)
                return true;
            var settings = Siemens.Automation.Basics.Xml.SecureXmlReaderSettings.CreateXmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            foreach (string input in bodyDescription)
            {
                if (!string.IsNullOrEmpty(input))
                {
                    System.Xml.XmlReader reader = System.Xml.XmlReader.Create((TextReader)new StringReader(input), settings);
                    bool reading = true;
                    // The reader starts before the first node, so the first pass falls through to
                    // Read. ReadOuterXml leaves the reader on the next node, and that node is
                    // checked without another Read, so sibling Network elements are still seen.
                    while (reading)
                    {
                        if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "Network")
                        {
                            string lang = reader.GetAttribute("Lang");
                            string programmingContext = reader.GetAttribute("ProgrammingContext");
                            string refId = reader.GetAttribute("RefID");
                            string xml = (string)null;
                            // Moves onto the first child of Network. Only an element child
                            // supplies XML. A text child or an empty Network leaves xml null, and
                            // the unit's Xml is not set.
                            reader.Read();
                            if (reader.NodeType == System.Xml.XmlNodeType.Element)
                                xml = reader.ReadOuterXml();
                            int key = Convert.ToInt32(refId);
                            Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage result = (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)Enum.Parse(typeof(Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage), lang);
                            Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit instance = ((Siemens.Welrator.Lang.Blocks.DOLInternal.ICompileUnitCollectionInternal)compileUnits).GetBuilderForXmlImport(key).SetProgrammingContext(programmingContext).SetLanguage(result).SetProgrammingContext(programmingContext).Instance;
                            if (!compileUnits.InsertCompileUnitAt(compileUnits.Count, instance))
                            {
                                // A failed insert deletes the core object of the new unit before
                                // returning false. The 4-argument overload disposes it instead.
                                instance.CoreObject.Delete();
                                return false;
                            }
                            if (!string.IsNullOrEmpty(xml))
                                instance.Xml = xml;
                        }
                        else
                            reading = reader.Read();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the three memory areas of a DB value attribute by sub-path: element 3 into
        /// classicBuffer, 4 into retainBuffer and 5 into volatileBuffer. All three start as empty
        /// arrays. The first failing read or conversion returns at once, so the buffers not reached
        /// keep their empty arrays.
        /// </summary>
        private static Siemens.Automation.OMSPlus.Managed.Error GetDbBuffers(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          uint aid,
          out byte[] classicBuffer,
          out byte[] retainBuffer,
          out byte[] volatileBuffer)
        {
            classicBuffer = new byte[0];
            retainBuffer = new byte[0];
            volatileBuffer = new byte[0];
            var error = new Siemens.Automation.OMSPlus.Managed.Error();
            uint[] aidPath = new uint[2];
            // The attribute id goes through the Aid wrapper, and its AID forms the first step of
            // the two-step path.
            Siemens.Automation.OMSPlus.Managed.Aid aid1 = new Siemens.Automation.OMSPlus.Managed.Aid(aid);
            aidPath[0] = aid1.AID;
            // One Value object is reused for all three sub-range reads and disposed once at the
            // end.
            using (Siemens.Automation.OMSPlus.Managed.Value rValue = new Siemens.Automation.OMSPlus.Managed.Value())
            {
                aidPath[1] = 3U;
                error = splAsObject.GetVariableSubrange(aidPath, rValue);
                if (error.Failed)
                    return error;
                error = rValue.GetValue(ref classicBuffer);
                if (error.Failed)
                    return error;
                aidPath[1] = 4U;
                error = splAsObject.GetVariableSubrange(aidPath, rValue);
                if (error.Failed)
                    return error;
                error = rValue.GetValue(ref retainBuffer);
                if (error.Failed)
                    return error;
                aidPath[1] = 5U;
                error = splAsObject.GetVariableSubrange(aidPath, rValue);
                if (error.Failed)
                    return error;
                error = rValue.GetValue(ref volatileBuffer);
                if (error.Failed)
                    return error;
            }
            return error;
        }

        /// <summary>
        /// Explicit interface entry. It forwards to the internal SetCoreText so code inside this
        /// class can call it directly.
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Error IPlusTransformatorPrivate.SetCoreText(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject,
          uint aid)
        {
            return this.SetCoreText(splAsObject, iecplObject, aid);
        }

        /// <summary>
        /// Copies multilingual texts from the array attribute aid into the object header. Each
        /// element key is used as a Windows LCID, and each element value is the text in that
        /// culture. aid 4287 sets titles and 4288 sets comments; for any other aid the texts are
        /// read but not applied. Null arguments give -3.
        /// </summary>
        internal Siemens.Automation.OMSPlus.Managed.Error SetCoreText(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject,
          uint aid)
        {
            var error = new Siemens.Automation.OMSPlus.Managed.Error();
            if (splAsObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (iecplObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            Siemens.Automation.OMSPlus.Managed.Value result;
            error = splAsObject.GetAttribute(aid, out result);
            using (result)
            {
                if (error.Failed)
                    return error;
                using (Siemens.Automation.OMSPlus.Managed.ArrayValueIterator iter = new Siemens.Automation.OMSPlus.Managed.ArrayValueIterator())
                {
                    // If the value cannot be iterated, the method returns the still-successful
                    // result of GetAttribute, and no text is set.
                    if (!iter.SetIteratingValue((Siemens.Automation.OMSPlus.Managed.IValue)result).Succeeded)
                        return error;
                    while (!iter.Done())
                    {
                        uint elementKey = iter.ElementKey;
                        string text = (string)null;
                        Siemens.Automation.OMSPlus.Managed.Value elementValue = (Siemens.Automation.OMSPlus.Managed.Value)null;
                        // Each element value is disposed right after its string is extracted. A
                        // failed element read or conversion ends the whole method.
                        error = result.GetValue(elementKey, ref elementValue);
                        using (elementValue)
                        {
                            if (error.Failed)
                                return error;
                            error = elementValue.GetValue(ref text);
                            if (error.Failed)
                                return error;
                        }
                        // CultureInfo(int) throws for an element key that is not a valid culture
                        // identifier.
                        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo((int)elementKey);
                        // Texts are only applied when the culture can be added to the object's
                        // context. Otherwise that language is skipped and iteration continues.
                        if (Siemens.Welrator.Lang.Toolbox.CommentUtilities.AddCulture(iecplObject.CoreObject.Context, culture) != null)
                        {
                            switch (aid)
                            {
                                case 4287:
                                    iecplObject.Header.SetTitle(text, culture);
                                    break;
                                case 4288:
                                    iecplObject.Header.SetComment(text, culture);
                                    break;
                            }
                        }
                        iter.Next();
                    }
                }
            }
            return error;
        }

        /// <summary>
        /// Moves one expando attribute from the block to another attribute set: it is set on the
        /// target and then removed from the block. An absent attribute leaves both sides unchanged.
        /// fromObject must implement IBlock, because the cast is unconditional.
        /// </summary>
        private static void MoveExistingAttribute(
          string attrName,
          Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject fromObject,
          Siemens.Automation.ObjectFrame.IGenericAttributeSet toObject)
        {
            object expandoBlockAttribute = ((Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)fromObject).GetExpandoBlockAttribute(attrName);
            if (expandoBlockAttribute == null)
                return;
            toObject.SetAttribute(attrName, expandoBlockAttribute);
            ((Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)fromObject).RemoveExpandoBlockAttribute(attrName);
        }

        /// <summary>
        /// Regenerates the block interface from the uploaded data: compressed init data from
        /// attribute 2544 plus the first IFR string of attribute 2546. DB.CPU blocks are returned
        /// untouched. Timestamp changes are locked out while this runs, and a regeneration that
        /// returns false is reported as -21.
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Error IPlusTransformatorPrivate.AdaptBlockInterface(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          Siemens.Automation.ObjectFrame.ICoreObject esObject)
        {
            var error = new Siemens.Automation.OMSPlus.Managed.Error();
            if (splAsObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (esObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            // CPU data blocks get their interface in AdaptBlock through RegenerateCpuDbFromMc7
            // instead.
            if (esObject.GetCoreAttributes().Subtype == "DB.CPU")
                return error;
            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetIECPLObject(esObject);
            // The lock is held for all interface changes and released on every return path by the
            // using.
            using (iecplObject.TimeStamps.LockoutChanges())
            {
                ValueTuple<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult, byte[]> valueTuple = splAsObject.TryGetData<byte[]>(2544U);
                Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult dataResult = valueTuple.Item1;
                byte[] compressedInitData = valueTuple.Item2;
                if (dataResult.Failed)
                    return dataResult.ToOmspError();
                // Decompressed with the INIT dictionary type before it is handed to
                // RegenerateFromIFR.
                byte[] byteArray = this.IfrManagerOnline.UncompressByteArray(Siemens.Welrator.PlcLanguages.PLInterface.DictTypes.THT_INIT_IFR, compressedInitData);
                List<string> ifrStrings = new List<string>();
                error = this.RecreateIfr(splAsObject, 2546U, ifrStrings);
                if (error.Failed)
                    return error;
                // Only the first recreated string is used. No strings means null IFR text, and
                // that null is still passed to the regeneration.
                string ifrString = ifrStrings.Count == 0 ? (string)null : ifrStrings[0];
                if (!((Siemens.Welrator.Lang.PLInternal.BlockInterface.IBlockInterfaceOnline)iecplObject.BlockInterface).RegenerateFromIFR(byteArray, ifrString))
                {
                    error.CompleteCode = -21L;
                    return error;
                }
            }
            return error;
        }

        /// <summary>
        /// Links an uploaded instance data block to the block type it was generated from, by adding
        /// a GeneratedByThis link on the type. The type is searched in this order: the blocks of
        /// the current upload, then a unique block with that address in the target, then a copy
        /// from the type library by version GUID. A type whose TypeObjectId differs from the DB's
        /// is discarded. Library proxies and instructions are resolved down to the concrete part
        /// before linking.
        /// </summary>
        void IPlusTransformatorPrivate.CreateLinkGeneratedByThisForIdbs(
          Siemens.Automation.ObjectFrame.ICoreObject esObject,
          Func<Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass, int, Siemens.Automation.ObjectFrame.ICoreObject> findCurrentUploadedBlock,
          bool undertakeVersion,
          Siemens.Welrator.PlcLanguages.BlockLogic.VELVOTROLibraryService velvoTroLibraryService)
        {
            if (!esObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.DataBlockData.FullName))
                return;
            Siemens.Welrator.Lang.Model.Blocks.IGeneralDataBlockSourceData attributeSet = esObject.GetAttributeSet<Siemens.Welrator.Lang.Model.Blocks.IGeneralDataBlockSourceData>();
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass ofType = attributeSet.OfType.ToBlockClass();
            // Global and untyped DBs have no generating block, so only instance DBs go on.
            if (ofType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.GlobalDB || ofType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Undefined)
                return;
            Siemens.Automation.ObjectFrame.ICoreObject uploadedBlock = findCurrentUploadedBlock(ofType, attributeSet.OfNumber);
            if (uploadedBlock == null)
            {
                var blockService = ((Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.IWorkingContextServiceFacade)Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.WorkingContextExtensionFacade.Instance).GetCommonService<Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService>(this.LoadContext.WorkingContext);
                Siemens.Automation.ObjectFrame.ICoreObject[] blockByAddress = blockService.FindBlockByAddress(esObject.GetTarget(), ofType, attributeSet.OfNumber);
                // The address lookup is accepted only when it is unambiguous. Zero or several
                // matches leave uploadedBlock null.
                if (blockByAddress.Length == 1)
                    uploadedBlock = blockByAddress[0];
            }
            Siemens.Automation.ObjectFrame.ICoreTypeObjectAttributes typeAttributes = esObject.GetAttributeSet<Siemens.Automation.ObjectFrame.ICoreTypeObjectAttributes>();
            if (uploadedBlock != null)
            {
                Siemens.Automation.ObjectFrame.ICoreTypeObjectAttributes uploadedTypeAttributes = uploadedBlock.GetAttributeSet<Siemens.Automation.ObjectFrame.ICoreTypeObjectAttributes>();
                // A candidate of the wrong type identity is dropped so the library path can look
                // again. For example, two objects whose TypeObjectIds are both Guid.Empty count as
                // matching.
                if (typeAttributes.TypeObjectId != uploadedTypeAttributes.TypeObjectId)
                    uploadedBlock = (Siemens.Automation.ObjectFrame.ICoreObject)null;
            }
            if (uploadedBlock == null)
            {
                string typeObjectId = (string)null;
                string versionId = (string)null;
                Guid id = typeAttributes.VersionId;
                if (id != Guid.Empty)
                    versionId = id.ToString();
                id = typeAttributes.TypeObjectId;
                if (id != Guid.Empty)
                    typeObjectId = id.ToString();
                // The library is only consulted when the DB carries a type object id, but the
                // lookup key itself is built from the version id.
                if (!string.IsNullOrEmpty(typeObjectId))
                    uploadedBlock = velvoTroLibraryService.FindAndCopyLibraryType("VGUID:" + versionId, esObject.GetTarget(), LibraryElementNamespace.Types, undertakeVersion);
                if (uploadedBlock != null)
                {
                    Siemens.Automation.ObjectFrame.ICoreObject proxyObject = (Siemens.Automation.ObjectFrame.ICoreObject)null;
                    if (uploadedBlock.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData.FullName))
                    {
                        using (Siemens.Automation.ObjectFrame.ICoreObjectCollection linkedObjects = uploadedBlock.GetLinkedObjects(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData.IsDerivedFrom))
                        {
                            // A proxy must resolve to exactly one derived-from object. Zero or
                            // several raise InvalidOperationException.
                            if (((ICollection)linkedObjects).Count == 0 || ((ICollection)linkedObjects).Count > 1)
                                throw new InvalidOperationException("Import data block: Couldn't find type block " + (object)uploadedBlock);
                            proxyObject = uploadedBlock;
                            uploadedBlock = linkedObjects[0];
                        }
                    }
                    if (uploadedBlock.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionData.FullName))
                    {
                        // An instruction type is only accepted when it was reached through a
                        // proxy, because the proxy is needed when copying the part.
                        if (proxyObject == null)
                            throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException("Library type can't be found!");
                        using (Siemens.Automation.ObjectFrame.ICoreObjectCollection linkedObjects = uploadedBlock.GetLinkedObjects(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionData.Parts))
                        {
                            if (((ICollection)linkedObjects).Count == 0)
                                throw new InvalidOperationException("Import data block: Couldn't find type block " + attributeSet.OfName);
                            foreach (Siemens.Automation.ObjectFrame.ICoreObject linkedObject in (IEnumerable)linkedObjects)
                            {
                                // Picks the first part that matches the DB's type, its OfNumber
                                // and the "PlusCode" code identifier, and copies it into the
                                // project.
                                if (linkedObject != null && ((Siemens.Welrator.PlcLanguages.PLInternal.VELVOTROLibraryServiceInternal)velvoTroLibraryService).MatchesImportInformation(linkedObject, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion.ToBlockHandlingDatablockType(attributeSet.Type), attributeSet.OfNumber, "PlusCode", esObject.GetTarget()))
                                {
                                    uploadedBlock = velvoTroLibraryService.CopyLibraryPartToProject(linkedObject, proxyObject, esObject.GetTarget(), undertakeVersion);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // When no part matched, uploadedBlock is still the instruction itself, and no link is
            // created.
            if (uploadedBlock == null || uploadedBlock.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionData.FullName))
                return;
            // The link role depends on the kind of type: UDT-based DBs use the user type role,
            // data types their own role, and all others the functional object role.
            Siemens.Automation.ObjectFrame.Meta.RelationId linkedObjectRole = attributeSet.OfType != Siemens.Welrator.Lang.Model.Idents.BlockType.UDT ? (uploadedBlock.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.DataTypeData.FullName) ? Siemens.Welrator.Lang.Model.Blocks.DataTypeData.GeneratedByThis : Siemens.Automation.DomainModel.FunctionalObjectData.GeneratedByThis) : Siemens.Welrator.Lang.Model.Blocks.UserTypeData.GeneratedByThis;
            uploadedBlock.AddLink(linkedObjectRole, esObject);
        }

        /// <summary>
        /// Fills a created block from its controller counterpart. It sets header texts and memory
        /// sizes, turns expando attributes left by earlier steps into binary properties, and
        /// rebuilds DB buffers, code binaries, idents, compile units, debug info and comments
        /// according to the block class. All of this runs while timestamp changes are locked out.
        /// On full success the object is marked InSync.
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Error IPlusTransformatorPrivate.AdaptBlock(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          Siemens.Automation.ObjectFrame.ICoreObject esObject,
          Siemens.Automation.ObjectFrame.ICoreObject onlineObject)
        {
            Siemens.Automation.OMSPlus.Managed.Error error = new Siemens.Automation.OMSPlus.Managed.Error();
            if (splAsObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (esObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetIECPLObject(esObject);
            using (iecplObject.TimeStamps.LockoutChanges())
            {
                // Title and comment texts are copied first. Their Error results are not checked,
                // so a failure here does not stop the adaptation.
                this.SetCoreText(splAsObject, iecplObject, 4287U);
                this.SetCoreText(splAsObject, iecplObject, 4288U);
                ValueTuple<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult, uint> loadMemoryData = splAsObject.TryGetData<uint>(2454U);
                Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult dataAccessResult = loadMemoryData.Item1;
                uint loadMemorySize = loadMemoryData.Item2;
                if (dataAccessResult.Failed)
                    return dataAccessResult.ToOmspError();
                Siemens.Automation.ObjectFrame.IGenericAttributeSet iecplExpandoData = esObject.GetIECPLExpandoData();
                // The uploaded load memory size is stored as an expando attribute and also used
                // below as a fallback value.
                iecplExpandoData.SetAttribute("LoadMemorySize", (object)loadMemorySize);
                ValueTuple<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult, uint> workMemoryData = splAsObject.TryGetData<uint>(2451U);
                dataAccessResult = workMemoryData.Item1;
                uint workMemorySize = workMemoryData.Item2;
                if (dataAccessResult.Failed)
                    return dataAccessResult.ToOmspError();
                // UDTs only get extension data and binary sizes and times. They return here and
                // never reach the InSync assignment further down.
                if (esObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.UserTypeData.FullName))
                {
                    List<string> ifrStrings = new List<string>();
                    error = this.RecreateIfr(splAsObject, 7564U, ifrStrings);
                    if (error.Failed)
                        return error;
                    Siemens.Welrator.Lang.IFR.IfrBlockExtensionDataSupport.Deserialize(iecplObject, (IList<string>)ifrStrings, (IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>)new List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>());
                    Siemens.Welrator.PlcLanguages.BlockLogic.IInternalUserDataType internalUserDataType = (Siemens.Welrator.PlcLanguages.BlockLogic.IInternalUserDataType)iecplObject;
                    Siemens.Welrator.Lang.Blocks.DOLExternal.IPlusTypeLoadableBinary loadablePlusBinary = internalUserDataType.GetOrCreateLoadablePlusBinary();
                    loadablePlusBinary.WorkMemoryRequired = (long)workMemorySize;
                    loadablePlusBinary.LoadMemoryRequired = (long)loadMemorySize;
                    // CompileTime and DownloadTime move from expando attributes onto the binary.
                    // Each one is removed only when present, so absent values leave the binary
                    // unchanged.
                    object typeCompileTime = ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)internalUserDataType).GetExpandoBlockAttribute("CompileTime");
                    if (typeCompileTime != null)
                    {
                        loadablePlusBinary.CompileTime = (DateTime)typeCompileTime;
                        ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)internalUserDataType).RemoveExpandoBlockAttribute("CompileTime");
                    }
                    object typeDownloadTime = ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)internalUserDataType).GetExpandoBlockAttribute("DownloadTime");
                    if (typeDownloadTime != null)
                    {
                        loadablePlusBinary.DownloadTime = (DateTime)typeDownloadTime;
                        ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)internalUserDataType).RemoveExpandoBlockAttribute("DownloadTime");
                    }
                    return error;
                }
                Siemens.Welrator.PlcLanguages.BlockLogic.IBlock iblock = (Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)iecplObject;
                // GetOrCreateLoadableBinary makes sure a binary object exists, and it is cast to
                // the Plus variant for the properties below.
                Siemens.Welrator.PlcLanguages.BlockLogic.IPlusLoadableBinary plusBinary = (Siemens.Welrator.PlcLanguages.BlockLogic.IPlusLoadableBinary)((Siemens.Welrator.PlcLanguages.BlockLogic.IBlockBase)iblock).GetOrCreateLoadableBinary();
                plusBinary.WorkMemoryRequired = (long)workMemorySize;
                object loadMemoryLength = ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).GetExpandoBlockAttribute("LoadMemoryLength");
                // A LoadMemoryLength expando value takes precedence over the uploaded size and is
                // consumed. For example, an expando value of 2048 wins over an uploaded size of
                // 1024.
                if (loadMemoryLength != null)
                {
                    plusBinary.LoadMemoryRequired = (long)loadMemoryLength;
                    ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).RemoveExpandoBlockAttribute("LoadMemoryLength");
                }
                else
                    plusBinary.LoadMemoryRequired = (long)loadMemorySize;
                object compileTime = ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).GetExpandoBlockAttribute("CompileTime");
                if (compileTime != null)
                {
                    plusBinary.CompileTime = (DateTime)compileTime;
                    ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).RemoveExpandoBlockAttribute("CompileTime");
                }
                object downloadTime = ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).GetExpandoBlockAttribute("DownloadTime");
                if (downloadTime != null)
                {
                    plusBinary.DownloadTime = (DateTime)downloadTime;
                    ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).RemoveExpandoBlockAttribute("DownloadTime");
                }
                List<string> bodyDescription = new List<string>();
                // The network body IFR is read for every remaining block class. Only GlobalDB and
                // the code block classes make use of it.
                error = this.RecreateIfr(splAsObject, 2533U, bodyDescription);
                if (error.Failed)
                    return error;
                Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnitCollection compileUnits = iblock.CompileUnits;
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type = this.GetBlockType(splAsObject);
                if (type == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.GlobalDB)
                {
                    // GlobalDB binaries get both buffer sets: initial values from attribute 2548
                    // and actual values from 2550.
                    Siemens.Welrator.PlcLanguages.BlockLogic.IPlusLoadableDataBlockBinary blockBinary = (Siemens.Welrator.PlcLanguages.BlockLogic.IPlusLoadableDataBlockBinary)plusBinary;
                    byte[] classicBuffer;
                    byte[] retainBuffer;
                    byte[] volatileBuffer;
                    error = PlusUploadAbstractTransformator.GetDbBuffers(splAsObject, 2548U, out classicBuffer, out retainBuffer, out volatileBuffer);
                    if (error.Failed)
                        return error;
                    // The setters take retain, volatile, classic, which is a different order from
                    // the out parameters of GetDbBuffers.
                    blockBinary.SetValueInitialData(retainBuffer, volatileBuffer, classicBuffer);
                    error = PlusUploadAbstractTransformator.GetDbBuffers(splAsObject, 2550U, out classicBuffer, out retainBuffer, out volatileBuffer);
                    if (error.Failed)
                        return error;
                    blockBinary.SetValueActualData(retainBuffer, volatileBuffer, classicBuffer);
                    Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal blockInterface = (Siemens.Welrator.Lang.PLInternal.BlockInterface.IBLBlockInterfaceInternal)((Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)iblock).BlockInterface;
                    if (((Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)iblock).Subtype == "DB.CPU")
                    {
                        // For CPU DBs the regeneration size is the classic buffer length, taken
                        // from the initial or the actual set depending on the initial-values flag,
                        // which defaults to false when absent.
                        bool initialValues = iecplExpandoData.GetAttribute<bool>(Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.AsString(Siemens.Welrator.PlcLanguages.PLInterface.BlockAttribute.BA_INITIAL_VALUES), false);
                        uint aid;
                        if (initialValues)
                            aid = (uint)blockBinary.InitialClassicBuffer.Length;
                        else
                            aid = (uint)blockBinary.ActualClassicBuffer.Length;
                        iecplExpandoData.SetAttribute("TargetFamily", (object)Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.AsString(((Siemens.Welrator.PlcLanguages.BlockLogic.ITargetInfoProvider)iblock).PLC.PlcScope));
                        if (!((Siemens.Welrator.Lang.PLInternal.BlockInterface.IBlockInterfaceOnline)blockInterface).RegenerateCpuDbFromMc7(aid))
                        {
                            error.CompleteCode = -21L;
                            return error;
                        }
                    }
                    // Global DBs use the simpler compile unit rebuild, which sets unit XML
                    // directly.
                    if (!PlusUploadAbstractTransformator.Regenerate_CompileUnits(bodyDescription, compileUnits))
                    {
                        error.CompleteCode = -21L;
                        return error;
                    }
                    object initialValuesChangedValue = ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).GetExpandoBlockAttribute("InitialValuesChanged");
                    bool initialValuesChanged = false;
                    if (initialValuesChangedValue != null)
                        initialValuesChanged = (bool)initialValuesChangedValue;
                    // Only the initial binary carries the structure signature computed from the
                    // current interface.
                    ulong structureSignature = Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature.SignatureFacade.Instance.GetStructureSignature(((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)iblock).CoreObject);
                    Siemens.Welrator.PlcLanguages.BlockLogic.OnlineBinary initialData = new Siemens.Welrator.PlcLanguages.BlockLogic.OnlineBinary(blockBinary.InitialRetainBuffer, blockBinary.InitialVolatileBuffer, blockBinary.InitialClassicBuffer, structureSignature);
                    Siemens.Welrator.PlcLanguages.BlockLogic.OnlineBinary actualData = new Siemens.Welrator.PlcLanguages.BlockLogic.OnlineBinary(blockBinary.ActualRetainBuffer, blockBinary.ActualVolatileBuffer, blockBinary.ActualClassicBuffer);
                    ((Siemens.Welrator.Lang.PLInternal.BlockInterface.IBlockInterfaceOnlineBinary)blockInterface).DissectOnlineBinary(initialData, actualData, initialValuesChanged);
                    ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).RemoveExpandoBlockAttribute("InitialValuesChanged");
                    Siemens.Welrator.PlcLanguages.BlockLogic.InstanceDBUtil.SynchronizeRootTag((Siemens.Welrator.PlcLanguages.BlockLogic.IDataBlock)iblock);
                }
                // GlobalDB has no case of its own and also passes through the default branch, so
                // its extension data is loaded after the buffer handling above.
                switch (type)
                {
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB:
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB:
                    case Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC:
                        // Code blocks receive their PLC, simulation and virtual-PLC binary
                        // artifacts plus the common artifacts from the uploaded object.
                        Siemens.Welrator.PlcLanguages.BlockLogic.IPlusLoadableCodeBlockBinary bBinary = (Siemens.Welrator.PlcLanguages.BlockLogic.IPlusLoadableCodeBlockBinary)plusBinary;
                        Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.MultiBinaryUploadHandling binaryUploadHandling = new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.MultiBinaryUploadHandling(splAsObject);
                        Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.BinaryArtifacts plcBinaryArtifacts = binaryUploadHandling.GetPlcBinaryArtifacts();
                        bool plcBinarySet = bBinary.SetDependentBinaryData(plcBinaryArtifacts.Mc7PlusData, plcBinaryArtifacts.ClosedImmediateData, plcBinaryArtifacts.OptimizationInfoData, plcBinaryArtifacts.FamilyKey, Siemens.Welrator.PlcLanguages.BlockLogic.PlusBinaryType.PlcBinary);
                        Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.BinaryArtifacts simBinaryArtifacts = binaryUploadHandling.GetSimBinaryArtifacts();
                        bool simBinarySet = bBinary.SetDependentBinaryData(simBinaryArtifacts.Mc7PlusData, simBinaryArtifacts.ClosedImmediateData, simBinaryArtifacts.OptimizationInfoData, simBinaryArtifacts.FamilyKey, Siemens.Welrator.PlcLanguages.BlockLogic.PlusBinaryType.SimBinary);
                        Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.BinaryArtifacts vplcBinaryArtifacts = binaryUploadHandling.GetVPlcBinaryArtifacts();
                        bool vplcBinarySet = bBinary.SetDependentBinaryData(vplcBinaryArtifacts.Mc7PlusData, vplcBinaryArtifacts.ClosedImmediateData, vplcBinaryArtifacts.OptimizationInfoData, vplcBinaryArtifacts.FamilyKey, Siemens.Welrator.PlcLanguages.BlockLogic.PlusBinaryType.VPlcBinary);
                        Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.CommonBinaryArtifacts commonBinaryArtifacts = binaryUploadHandling.GetCommonBinaryArtifacts();
                        // PenaltyBytes must be present as a boxed int, because the value is
                        // unboxed without a check. It is removed right after use.
                        bool commonBinarySet = bBinary.SetCommonBinaryData(commonBinaryArtifacts.ImmediateLongTable, commonBinaryArtifacts.OwnSignature, commonBinaryArtifacts.CalleeList, (int)((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).GetExpandoBlockAttribute("PenaltyBytes"));
                        ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).RemoveExpandoBlockAttribute("PenaltyBytes");
                        // The non-short-circuit & means every SetDependentBinaryData and
                        // SetCommonBinaryData call has already run. Any single false result makes
                        // the whole step fail with -21.
                        if (!(plcBinarySet & simBinarySet & vplcBinarySet & commonBinarySet))
                        {
                            error.CompleteCode = -21L;
                            return error;
                        }
                        object expandoBlockAttribute = ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).GetExpandoBlockAttribute("UnencryptedCodeBinaryLength");
                        // Only a ulong value is applied. The attribute is removed in every case,
                        // so a value of another type is dropped.
                        if (expandoBlockAttribute is ulong unencryptedLength)
                            bBinary.SetUnencryptedCodeBinaryLength(unencryptedLength);
                        ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).RemoveExpandoBlockAttribute("UnencryptedCodeBinaryLength");
                        object blockNameOffset = ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).GetExpandoBlockAttribute("BlockNameOffset");
                        // BlockNameOffset must be present as a boxed int for this unboxing.
                        bBinary.SetBlockNameOffset((int)blockNameOffset);
                        ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).RemoveExpandoBlockAttribute("BlockNameOffset");
                        Siemens.Automation.ObjectFrame.IGenericAttributeSet binaryExpandoAttributes;
                        // The first object linked as a loadable binary receives the security and
                        // CRC expando attributes moved below.
                        using (Siemens.Automation.ObjectFrame.ICoreObjectCollection linkedObjects = esObject.GetLinkedObjects(Siemens.Automation.DomainModel.Parent4LoadableBinaryData.LoadableBinaries))
                            binaryExpandoAttributes = linkedObjects[0].GetAttributeSet(typeof(Siemens.Automation.ObjectFrame.ICoreExpandoAttributes), false) as Siemens.Automation.ObjectFrame.IGenericAttributeSet;
                        PlusUploadAbstractTransformator.MoveExistingAttribute("MAC", (Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)iecplObject, binaryExpandoAttributes);
                        PlusUploadAbstractTransformator.MoveExistingAttribute("FailSafeCrcCode", (Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)iecplObject, binaryExpandoAttributes);
                        PlusUploadAbstractTransformator.MoveExistingAttribute("FailSafeCrcOpti", (Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)iecplObject, binaryExpandoAttributes);
                        PlusUploadAbstractTransformator.MoveExistingAttribute("ClosedImmediateCrc", (Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject)iecplObject, binaryExpandoAttributes);
                        object libraryConformance = ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).GetExpandoBlockAttribute("LibraryConformance");
                        if (libraryConformance != null)
                        {
                            plusBinary.LibraryConformance = (Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.LibraryConformanceState)libraryConformance;
                            ((Siemens.Welrator.PlcLanguages.BlockLogic.IExpandoAttributeAccess)iblock).RemoveExpandoBlockAttribute("LibraryConformance");
                        }
                        // If the alarm data cannot be read, the method returns its current
                        // successful Error. All later steps, including marking the block InSync,
                        // are then not run.
                        ValueTuple<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult, byte[]> alarmData = splAsObject.TryGetData<byte[]>(2545U);
                        Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult alarmDataResult = alarmData.Item1;
                        byte[] compressedAlarmData = alarmData.Item2;
                        if (alarmDataResult.Failed)
                            return error;
                        byte[] source = this.IfrManagerOnline.UncompressByteArray(Siemens.Welrator.PlcLanguages.PLInterface.DictTypes.THT_PLC_ALARM_IFR, compressedAlarmData);
                        // Non-empty alarm data is written into an XML blob and stored as the
                        // block's compiler settings.
                        if (source.Length != 0)
                        {
                            Siemens.Automation.ObjectFrame.CoreXmlBlob coreXmlBlob = new Siemens.Automation.ObjectFrame.CoreXmlBlob();
                            System.IO.Stream stream = coreXmlBlob.GetStream(Siemens.Automation.ObjectFrame.BlobMode.Write);
                            stream.Write(source, 0, source.Length);
                            Siemens.Welrator.Lang.ModelAccess.Blocks.CodeBlockDataAccess.FromCodeBlock(iecplObject.CoreObject).ModelAccess.CompilerSettings = coreXmlBlob;
                        }
                        // The ident manager stays registered in upload mode while idents and
                        // compile units are regenerated. On the success path the registration ends
                        // at the Dispose further down.
                        Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerCookie identManagerCookie = iblock.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ODK_SYNTAX_UPLOAD);
                        Siemens.Automation.OMSPlus.Managed.Value xrefValue;
                        error = splAsObject.GetAttribute(2583U, out xrefValue);
                        string intRefData;
                        using (xrefValue)
                        {
                            if (error.Failed)
                                return error;
                            // The cross-reference IFR is recreated from element key 1 of attribute
                            // 2583 only.
                            intRefData = this.IfrManagerOnline.RecreateSparseArrayIFR(xrefValue, Siemens.Welrator.PlcLanguages.PLInterface.DictTypes.THT_XREF_IFR, 1U);
                        }
                        IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo> mergedIdents;
                        if (!this.Regenerate_Idents(intRefData, (Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)iecplObject, out mergedIdents))
                        {
                            error.CompleteCode = -21L;
                            return error;
                        }
                        IList<SetIfrOfCompileUnit> siamplusIfrVatList;
                        // The deferred per-unit IFR list returned here is applied after comments
                        // and titles have been restored.
                        if (!PlusUploadAbstractTransformator.Regenerate_CompileUnits(bodyDescription, esObject, compileUnits, out siamplusIfrVatList))
                        {
                            error.CompleteCode = -21L;
                            return error;
                        }
                        identManagerCookie.Dispose();
                        ValueTuple<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult, byte[]> debugData = splAsObject.TryGetData<byte[]>(2589U);
                        Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult debugDataResult = debugData.Item1;
                        byte[] debugInfo = debugData.Item2;
                        if (debugDataResult.Failed)
                            return debugDataResult.ToOmspError();
                        if (debugInfo != null && debugInfo.Length != 0)
                        {
                            Siemens.Welrator.Lang.Debug.DOLInternal.IDebugInfoFactoryCreator debugInfoFactoryCreator = esObject.GetWorkingContext().DlcResolver.Get<Siemens.Welrator.Lang.Debug.DOLInternal.IDebugInfoFactoryCreator>();
                            // Debug info that already carries an external header is stored raw.
                            // All other debug info is decompressed first.
                            bool isExternal = debugInfoFactoryCreator.IsExternalDebugInfoHeader(debugInfo);
                            byte[] buffer = !isExternal ? this.IfrManagerOnline.UncompressByteArray(Siemens.Welrator.PlcLanguages.PLInterface.DictTypes.THT_STEPBYSTEP_IFR, debugInfo) : debugInfo;
                            // Empty decompressed debug info ends the method early with the current
                            // successful Error.
                            if (buffer.Length == 0)
                                return error;
                            Siemens.Automation.ObjectFrame.CoreXmlBlob coreXmlBlob = new Siemens.Automation.ObjectFrame.CoreXmlBlob();
                            System.IO.Stream stream = coreXmlBlob.GetStream(Siemens.Automation.ObjectFrame.BlobMode.Write);
                            stream.Write(buffer, 0, buffer.Length);
                            bBinary.BlockDebugInformation = coreXmlBlob;
                            // Decompressed debug info is also given to the block's IFR manager.
                            // The language service is attached only for the SetIFR call and then
                            // detached.
                            if (!isExternal)
                            {
                                System.Xml.XmlReader xmlReader = coreXmlBlob.GetXmlReader();
                                xmlReader.MoveToContent();
                                Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLBlockCompiler languageService = Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.GetLanguageService<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLBlockCompiler>(iblock);
                                if (!(languageService is Siemens.Welrator.PlcLanguages.BlockLogic.IBlockIFRManager blockIfrManager))
                                    throw new Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicException("We did not get the IBlockIFRManager. The object that implements the IIECPLBlockCompiler interface has to implement the IBlockIFRManager interface, too.");
                                languageService.Attach(iblock);
                                blockIfrManager.SetIFR(xmlReader.ReadOuterXml());
                                languageService.Detach();
                            }
                        }
                        List<string> bodyDescription1 = new List<string>();
                        error = this.RecreateIfr(splAsObject, 7564U, bodyDescription1);
                        if (error.Failed)
                            return error;
                        // Extension data is deserialized with the operand updates from the ident
                        // rebuild, so references follow any merged idents.
                        Siemens.Welrator.Lang.IFR.IfrBlockExtensionDataSupport.Deserialize((Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)iblock, (IList<string>)bodyDescription1, mergedIdents);
                        List<string> networkTitles = new List<string>();
                        error = this.RecreateIfr(splAsObject, 2585U, networkTitles);
                        if (error.Failed)
                            return error;
                        Siemens.Welrator.PlcLanguages.BlockLogic.Online.MultilanguageCommentsRegenerator languageCommentsRegenerator = new Siemens.Welrator.PlcLanguages.BlockLogic.Online.MultilanguageCommentsRegenerator(esObject.Context);
                        // The true flag makes the regenerator treat the strings as network titles.
                        // Comments follow with false.
                        languageCommentsRegenerator.RegenerateNetworkCommentsAndTitles((IList<string>)networkTitles, compileUnits, true);
                        List<string> networkComments = new List<string>();
                        error = this.RecreateIfr(splAsObject, 2584U, networkComments);
                        if (error.Failed)
                            return error;
                        languageCommentsRegenerator.RegenerateNetworkCommentsAndTitles((IList<string>)networkComments, compileUnits, false);
                        List<string> commentSources = new List<string>();
                        error = this.RecreateIfr(splAsObject, 2546U, commentSources);
                        if (error.Failed)
                            return error;
                        // Element comments come from the same attribute 2546 that
                        // AdaptBlockInterface uses for the interface IFR.
                        languageCommentsRegenerator.RegenerateElementComments((IList<string>)commentSources, compileUnits);
                        if (siamplusIfrVatList != null)
                        {
                            // A new upload-mode registration covers applying each unit's IFR. The
                            // first unit that refuses its IFR ends the method with -21.
                            identManagerCookie = iblock.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ODK_SYNTAX_UPLOAD);
                            foreach (SetIfrOfCompileUnit setIfrOfCompileUnit in (IEnumerable<SetIfrOfCompileUnit>)siamplusIfrVatList)
                            {
                                Siemens.Welrator.PlcLanguages.BlockLogic.IIFRManager unitCompiler = (Siemens.Welrator.PlcLanguages.BlockLogic.IIFRManager)setIfrOfCompileUnit.CompileUnit.GetUnitCompiler();
                                if (!unitCompiler.SetIFR(setIfrOfCompileUnit.NetworkXml, setIfrOfCompileUnit.NetworkDebugInfo, mergedIdents))
                                {
                                    error.CompleteCode = -21L;
                                    return error;
                                }
                            }
                            identManagerCookie.Dispose();
                        }
                        Siemens.Welrator.Lang.Make.MakeUtilities.SetMakeResponsibleOfPDiagBlocks((object)iblock as Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.LANG_BRIVOBEX);
                        break;
                    // Covers GlobalDB and any block class not listed above. Only extension data is
                    // restored here, with an empty operand update list.
                    default:
                        List<string> bodyDescription2 = new List<string>();
                        error = this.RecreateIfr(splAsObject, 7564U, bodyDescription2);
                        if (error.Failed)
                            return error;
                        Siemens.Welrator.Lang.IFR.IfrBlockExtensionDataSupport.Deserialize((Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)iblock, (IList<string>)bodyDescription2, (IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>)new List<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>());
                        break;
                }
                // Reached only when no step above returned early, so a block marked InSync has
                // gone through the full adaptation for its class.
                iecplObject.CurrentChangeState = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ChangeState.InSync;
            }
            return error;
        }

        /// <summary>
        /// Runs the extension hooks that finish an uploaded object. The language service hook comes
        /// first for real blocks. The alarm connector is added for GlobalDB and FB, and the
        /// failsafe load service for UDT. The hooks run in that order, and the first failure is
        /// returned at once. After all hooks succeed, the create hook runs for blocks in upload
        /// context.
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Error IPlusTransformatorPrivate.CallHooks(
          Siemens.Automation.ObjectFrame.ICoreObject esObject,
          uint rid)
        {
            Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject iecplBusinessLogicBlock = ((Siemens.Welrator.PlcLanguages.Utilities.IIecplBusinessLogicFacade)this.LoadContext.IecplFacade).GetBusinessLogicBlock(esObject);
            // The cast is unconditional, so the business logic object must implement IIECPLObject
            // even when it is not an IBlock.
            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject = (Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)iecplBusinessLogicBlock;
            Siemens.Welrator.PlcLanguages.BlockLogic.IBlock block = iecplBusinessLogicBlock as Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;
            List<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLOnlineExtensionHook> plusHooks = new List<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLOnlineExtensionHook>();
            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLOnlineExtensionHook plusHook;
            if (block != null)
            {
                plusHook = Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.GetLanguageService<Siemens.Welrator.PlcLanguages.BlockLogic.ICompilerDescriptionService>(iecplObject).GetOnlineExtensionHook((Siemens.Welrator.PlcLanguages.BlockLogic.IBlockBase)block);
                if (plusHook != null)
                    plusHooks.Add(plusHook);
            }
            if (iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.GlobalDB || iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB)
            {
                // Services that cannot be loaded or do not implement the hook interface come back
                // null and are simply not run.
                plusHook = this.LoadContext.WorkingContext.DlcManager.Load("Siemens.Simatic.AlarmServices.LangConnector.LoadFactory") as Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLOnlineExtensionHook;
                if (plusHook != null)
                    plusHooks.Add(plusHook);
            }
            if (iecplObject.Blocktype == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT)
            {
                plusHook = this.LoadContext.WorkingContext.DlcManager.Load("Siemens.Simatic.Safety.Tia.LoadService.FailsafeLoadService") as Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLOnlineExtensionHook;
                if (plusHook != null)
                    plusHooks.Add(plusHook);
            }
            foreach (Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLOnlineExtensionHook onlineExtensionHook in plusHooks)
            {
                // Every hook gets the connection's session, not the ClientSession property
                // fallback.
                Siemens.Automation.OMSPlus.Managed.Error error = onlineExtensionHook.CompleteUploadBlock((Siemens.Automation.OMSPlus.Managed.IClientSession)this.LoadContext.LoadConnection.ClientSession, new Siemens.Automation.OMSPlus.Managed.Rid(rid), esObject);
                if (error.Failed)
                    return error;
            }
            if (block != null)
                Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.ExecuteCreateHook((Siemens.Welrator.PlcLanguages.BlockLogic.IBlockBase)block, Siemens.Welrator.PlcLanguages.BlockLogic.HookingContext.Upload);
            return new Siemens.Automation.OMSPlus.Managed.Error();
        }

        /// <summary>
        /// Ensures the OB has a software event, fills it from esInitializer and completes its
        /// upload through the event's hook. A zero RID, a null initializer or a null OB gives -3. A
        /// missing event manager, or still no event after trying to create one, gives -21. Only the
        /// first event of the OB is filled.
        /// </summary>
        private Siemens.Automation.OMSPlus.Managed.Error CreateSwEvents(
          Siemens.Automation.OMSPlus.Managed.Rid swEventRid,
          Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer,
          Siemens.Automation.ObjectFrame.ICoreObject esObject)
        {
            var error = new Siemens.Automation.OMSPlus.Managed.Error();
            // RID zero is treated as no event object.
            if (swEventRid.RID == 0U)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (esInitializer == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (esObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject commonService = (Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)((Siemens.Welrator.PlcLanguages.Utilities.IIecplBusinessLogicFacade)this.LoadContext.IecplFacade).GetBusinessLogicBlock(esObject);
            Siemens.Welrator.PlcLanguages.BlockLogic.IOBEventManager languageService = Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.GetLanguageService<Siemens.Welrator.PlcLanguages.BlockLogic.IOBEventManager>(commonService);
            if (languageService == null)
            {
                error.CompleteCode = -21L;
                return error;
            }
            Siemens.Automation.ObjectFrame.ICoreObjectCollection events = languageService.GetEvents(esObject);
            if (((ICollection)events).Count == 0)
            {
                // The event manager is asked first. If it cannot add a handler, the event type
                // name is fetched from the OB's online hook, and an instance of that type is
                // created under the OB and linked to it as handler.
                bool handlerAdded = languageService.AddEventHandler(esObject);
                if (!handlerAdded)
                {
                    Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLOnlineExtensionHook onlineExtensionHook = Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.GetLanguageService<Siemens.Welrator.PlcLanguages.BlockLogic.ICompilerDescriptionService>(commonService).GetOnlineExtensionHook((Siemens.Welrator.PlcLanguages.BlockLogic.IBlockBase)(commonService as Siemens.Welrator.PlcLanguages.BlockLogic.IBlock));
                    if (onlineExtensionHook != null)
                    {
                        string typename;
                        error = onlineExtensionHook.GetObjectTypeName((Siemens.Automation.OMSPlus.Managed.IClientSession)this.ClientSession, swEventRid, out typename);
                        if (error.Succeeded && !string.IsNullOrEmpty(typename))
                        {
                            Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType = esObject.Persistence.Meta.GetObjectType(typename);
                            if (objectType != null)
                                esObject.Context.CreateInstance(objectType, esObject).AddLink(Siemens.Automation.DomainModel.ControllerEventData.Handler, esObject);
                        }
                    }
                }
                // Events are queried again so that an event created by either route is picked up.
                events = languageService.GetEvents(esObject);
            }
            if (((ICollection)events).Count == 0)
            {
                error.CompleteCode = -21L;
                return error;
            }
            esInitializer.ApplyInitializerData(events[0]);
            DateTime result;
            esInitializer.GetAttributeValue<DateTime>(typeof(Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData), "DownloadTime", out result);
            // The event gets the DownloadTime from the initializer after ApplyInitializerData has
            // run.
            Siemens.Welrator.PlcLanguages.BlockLogic.OBEventUtilities.SetEventDownloadTime(events[0], result);
            if (events[0] != null)
            {
                List<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLOnlineExtensionHook> plusHooks = new List<Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLOnlineExtensionHook>();
                Siemens.Welrator.PlcLanguages.BlockLogic.IBlock onlineObject = (Siemens.Welrator.PlcLanguages.BlockLogic.IBlock)null;
                Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLOnlineExtensionHook onlineExtensionHook = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.HookHelper.GetIECPLOnlineExtensionHook(events[0], out onlineObject);
                if (onlineExtensionHook != null)
                    plusHooks.Add(onlineExtensionHook);
                foreach (Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLOnlineExtensionHook onlineExtensionHook1 in plusHooks)
                {
                    error = onlineExtensionHook1.CompleteUploadBlock((Siemens.Automation.OMSPlus.Managed.IClientSession)this.ClientSession, swEventRid, events[0]);
                    if (error.Failed)
                        return error;
                }
            }
            return error;
        }

        /// <summary>
        /// Creates the OB's constant tag through the OB constant manager. If the expando attribute
        /// OB_ConstantName holds a name, the tag is renamed to it. The attribute is cleared before
        /// renaming so the name is applied only once. Blocks that are not Plus code blocks, or that
        /// have no manager, are left as they are.
        /// </summary>
        private void CreateObConstants(Siemens.Automation.ObjectFrame.ICoreObject esObject)
        {
            var plusCodeBlock = ((Siemens.Welrator.PlcLanguages.Utilities.IIecplBusinessLogicFacade)this.LoadContext.IecplFacade).GetBusinessLogicBlock(esObject) as Siemens.Welrator.PlcLanguages.BlockLogic.IPlusCodeBlock;
            Siemens.Welrator.PlcLanguages.BlockLogic.IOBConstantManger languageService = plusCodeBlock != null ? Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.GetLanguageService<Siemens.Welrator.PlcLanguages.BlockLogic.IOBConstantManger>((Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)plusCodeBlock) : (Siemens.Welrator.PlcLanguages.BlockLogic.IOBConstantManger)null;
            if (languageService == null)
                return;
            languageService.CreateConstantTag(plusCodeBlock);
            Siemens.Automation.ObjectFrame.IGenericAttributeSet iecplExpandoData = esObject.GetIECPLExpandoData();
            string attribute = iecplExpandoData.GetAttribute("OB_ConstantName") as string;
            if (string.IsNullOrEmpty(attribute))
                return;
            iecplExpandoData.SetAttribute("OB_ConstantName", (object)null);
            languageService.SetConstantTagName(esObject, attribute);
        }

        /// <summary>
        /// Creates the event data of an uploaded OB. Hardware interrupt OBs are linked to hardware
        /// event RIDs read from the link attribute, or from incomplete links when that link is
        /// empty. All other OBs get a software event built through AStoES and CreateSwEvents, and
        /// the event's LastModified is stored as an expando timestamp. Objects that are not of
        /// class 2610 give -3.
        /// </summary>
        internal Siemens.Automation.OMSPlus.Managed.Error CreateEvent(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          Siemens.Automation.ObjectFrame.ICoreObject esObject)
        {
            var error = new Siemens.Automation.OMSPlus.Managed.Error();
            if (splAsObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (esObject == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (!splAsObject.IsClass(2610U))
            {
                error.CompleteCode = -3L;
                return error;
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject = (Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject)((Siemens.Welrator.PlcLanguages.Utilities.IIecplBusinessLogicFacade)this.LoadContext.IecplFacade).GetBusinessLogicBlock(esObject);
            if (iecplObject.Subtype == "OB.HWProcessInterrupt" || iecplObject.Subtype == "OB.HWProcessInterruptExtended")
            {
                uint[] hwEventRids = new uint[0];
                Siemens.Automation.OMSPlus.Managed.Value linkValue = new Siemens.Automation.OMSPlus.Managed.Value();
                error = splAsObject.GetLink(new Siemens.Automation.OMSPlus.Managed.Aid(2050U), linkValue);
                // A failed link read skips the RID collection, so hwEventRids stays empty and the
                // link error is returned below.
                if (error.Succeeded)
                {
                    List<uint> rids = new List<uint>();
                    if (linkValue.ElementCount > 0U)
                    {
                        // Elements that cannot be read, or that hold no RID, are skipped and not
                        // counted. Only readable RIDs are kept.
                        for (uint elementKey = 0U; elementKey < linkValue.ElementCount; ++elementKey)
                        {
                            Siemens.Automation.OMSPlus.Managed.Value elementValue = (Siemens.Automation.OMSPlus.Managed.Value)null;
                            error = linkValue.GetValue(elementKey, ref elementValue);
                            using (elementValue)
                            {
                                if (error.Succeeded)
                                {
                                    Siemens.Automation.OMSPlus.Managed.Rid rid = new Siemens.Automation.OMSPlus.Managed.Rid();
                                    error = elementValue.GetValue(ref rid);
                                    if (error.Succeeded)
                                        rids.Add(rid.RID);
                                }
                            }
                        }
                        hwEventRids = rids.ToArray();
                    }
                    else
                    {
                        // For example, two incomplete links on attribute 2050 with RID lists [5]
                        // and [7, 9] give hwEventRids 5, 7, 9. Incomplete links on other
                        // attributes are ignored.
                        Siemens.Automation.OMSPlus.Managed.IncompleteLink[] incompleteLinks = splAsObject.GetIncompleteLinks();
                        if (incompleteLinks != null && incompleteLinks.Length != 0)
                        {
                            rids.AddRange(incompleteLinks.Where(incompleteLink => incompleteLink.AIDLink.AID == 2050U).SelectMany(incompleteLink => incompleteLink.RIDList, (incompleteLink, ridNs) => ridNs.RID));
                            hwEventRids = rids.ToArray();
                        }
                    }
                }
                linkValue.Dispose();
                // With no RIDs, nothing is linked, and the last link or element result is
                // returned.
                if (hwEventRids.Length == 0)
                    return error;
                Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.GetLanguageService<Siemens.Welrator.PlcLanguages.BlockLogic.IOBEventManager>(iecplObject).LinkHandlerOBToHWEvents(hwEventRids, (Siemens.Welrator.PlcLanguages.BlockLogic.IPlusCodeBlock)iecplObject);
            }
            else
            {
                // The relation ids depend on the class RID of the OB and are used to find its
                // software event object on the controller.
                uint[] relationIds = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OmsPlusBlockUtilitiesLoad.GetRelationIDs(splAsObject.ClassRID.RID);
                Siemens.Automation.OMSPlus.Managed.Object asSwEvent = (Siemens.Automation.OMSPlus.Managed.Object)null;
                error = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OmsPlusBlockUtilitiesLoad.GetAsSwEvent(this.ClientSession, splAsObject.AsObject, relationIds, ref asSwEvent);
                if (error.Failed)
                    return error;
                Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer = (Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData)new Siemens.Welrator.PlcLanguages.BlockLogic.Online.InitializationData();
                // The software event is wrapped and converted by the subclass's AStoES into a new
                // initializer, which CreateSwEvents then applies.
                error = this.AStoES(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.SPLOMSPlusObject.Create(ref asSwEvent, false), esInitializer);
                if (error.Failed)
                    return error;
                error = this.CreateSwEvents(asSwEvent.RID, esInitializer, esObject);
                if (error.Failed)
                    return error;
                DateTime result;
                // Read after CreateSwEvents, so the timestamp comes from the same initializer that
                // filled the event.
                esInitializer.GetAttributeValue<DateTime>(typeof(Siemens.Welrator.Lang.Model.Blocks.IOrganizationBlockEventDataAttributes), "LastModified", out result);
                esObject.SetIECPLExpandoData("EventModifiedTimeStamp", (object)result);
            }
            return error;
        }

        /// <summary>
        /// Delegates to SystemLibraryFactory and passes this instance through the private
        /// interface, so the factory can use the load context and IFR manager.
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Error IPlusTransformatorPrivate.CreateSystemLibraryBlock(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
          bool undertakeVersion,
          out Siemens.Automation.ObjectFrame.ICoreObject esObject)
        {
            return SystemLibraryFactory.CreateSystemLibraryElement((IPlusTransformatorPrivate)this, splAsObject, undertakeVersion, out esObject);
        }

        /// <summary>
        /// Rebuilds controller tags from interface description, line comments, structure timestamp
        /// and cross-reference info held in esInitializer, and returns the created tags. It then
        /// may set the retain memory size on the offline target. That happens only when there is no
        /// offline tag cache, or when a tag table being uploaded is the default table of the
        /// default unit. A null initializer gives -3 and null createdTags.
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Error IPlusTransformatorPrivate.CreateTags(
          Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer,
          Dictionary<string, Siemens.Automation.ObjectFrame.ICoreObject> tagTablesToUpload,
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.TagLidAmbiguityResolver tagLidAmbiguityResolver,
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityAllTagTables allOnlineTagTables,
          Siemens.Welrator.PlcLanguages.SplTagService.ITagCache allOfflineTags,
          out IReadOnlyList<Siemens.Automation.DomainServices.IBLTag> createdTags)
        {
            var error = new Siemens.Automation.OMSPlus.Managed.Error();
            createdTags = (IReadOnlyList<Siemens.Automation.DomainServices.IBLTag>)null;
            if (esInitializer == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            byte[] interfaceDescription;
            esInitializer.GetAttributeValue<byte[]>(typeof(Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData), "InterfaceDescription", out interfaceDescription);
            string lineComments;
            esInitializer.GetAttributeValue<string>(typeof(Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData), "LineComments", out lineComments);
            DateTime structTimestamp;
            esInitializer.GetAttributeValue<DateTime>(typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), "structTimestamp", out structTimestamp);
            List<string> xrefInfo = (List<string>)null;
            esInitializer.GetAttributeValue<List<string>>(typeof(Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData), "XRefInfo", out xrefInfo);
            createdTags = this.TypeInfoBuilder.RecreateControllerTagIFRs(this.LoadContext.LoadConnection.OfflineTarget, interfaceDescription, lineComments, structTimestamp, tagTablesToUpload, tagLidAmbiguityResolver, allOnlineTagTables, allOfflineTags, xrefInfo);
            bool defaultTableInDefaultUnit = false;
            if (this.TagService != null && tagTablesToUpload != null)
            {
                foreach (Siemens.Automation.ObjectFrame.ICoreObject tableCoreObject in tagTablesToUpload.Values)
                {
                    if (this.TagService.IsDefaultTagTable(tableCoreObject))
                    {
                        Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement unitService = ((Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionServiceFacade)this.LoadContext.CoreExtensionFacade).GetUnitService<Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement>(tableCoreObject);
                        // A table with no unit service, or no unit, counts as lying in the default
                        // unit.
                        if (unitService?.Unit == null || unitService.Unit.IsDefaultUnit)
                        {
                            defaultTableInDefaultUnit = true;
                            break;
                        }
                    }
                }
            }
            // The non-short-circuit | just evaluates both simple operands. Either condition alone
            // enables the retain step.
            if (allOfflineTags == null | defaultTableInDefaultUnit)
            {
                int remanence;
                esInitializer.GetAttributeValue<int>(typeof(Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData), "Remanence", out remanence);
                Siemens.Automation.DomainServices.SimaticAddressRange addressRange;
                esInitializer.GetAttributeValue<Siemens.Automation.DomainServices.SimaticAddressRange>(typeof(Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData), "AddressRange", out addressRange);
                if (this.TagService != null && addressRange != Siemens.Automation.DomainServices.SimaticAddressRange.None)
                {
                    // Only bit, word and double address ranges set a retain size. Any other range
                    // leaves the target unchanged.
                    switch (addressRange)
                    {
                        case Siemens.Automation.DomainServices.SimaticAddressRange.Bit:
                        case Siemens.Automation.DomainServices.SimaticAddressRange.Double:
                        case Siemens.Automation.DomainServices.SimaticAddressRange.Word:
                            this.TagService.SetRetainMemorySize(this.LoadContext.LoadConnection.OfflineTarget, addressRange, remanence);
                            break;
                    }
                }
            }
            return error;
        }

        /// <summary>
        /// Maps the controller class of an object to a block class. The checks run in the order OB,
        /// GlobalDB, FC, FB, UDT, and the first match wins. A null mapper, object or class, or no
        /// match, gives Undefined.
        /// </summary>
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass GetBlockType(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper asDataMapper)
        {
            Siemens.Automation.OMSPlus.Managed.Class classObject = asDataMapper?.AsObject?.ClassObject;
            if (classObject == null)
                return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Undefined;
            if (classObject.IsClass(2610U))
                return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.OB;
            if (classObject.IsClass(2574U))
                return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.GlobalDB;
            if (classObject.IsClass(2579U))
                return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FC;
            if (classObject.IsClass(2578U))
                return Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB;
            return classObject.IsClass(3932U) ? Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.UDT : Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Undefined;
        }

        /// <summary>
        /// Rebuilds global constants from constant data attribute 4275 and cross-reference
        /// attribute 4683 into the offline target, using the given tag tables. Null input gives -3.
        /// A failed read is returned, and anything the constants rebuild reports is not passed
        /// back.
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Error IPlusTransformatorPrivate.CreateConstants(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsConstant,
          Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer,
          Dictionary<string, Siemens.Automation.ObjectFrame.ICoreObject> tagTablesToUpload,
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo.VelvoTroEntityAllTagTables allOnlineTagTables,
          Siemens.Welrator.PlcLanguages.SplTagService.ITagCache allOfflineTags)
        {
            var error = new Siemens.Automation.OMSPlus.Managed.Error();
            if (splAsConstant == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            if (esInitializer == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            DateTime structTimestamp;
            esInitializer.GetAttributeValue<DateTime>(typeof(Siemens.Welrator.Lang.Model.Structures.ITimestampData), "structTimestamp", out structTimestamp);
            ValueTuple<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult, byte[]> valueTuple = splAsConstant.TryGetData<byte[]>(4275U);
            Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult dataResult = valueTuple.Item1;
            byte[] constantData = valueTuple.Item2;
            if (dataResult.Failed)
                return dataResult.ToOmspError();
            Siemens.Automation.OMSPlus.Managed.Value xrefValue;
            error = splAsConstant.GetAttribute(4683U, out xrefValue);
            string intRefData;
            using (xrefValue)
            {
                if (error.Failed)
                    return error;
                // As for blocks, only element key 1 of the cross-reference array is recreated.
                intRefData = this.IfrManagerOnline.RecreateSparseArrayIFR(xrefValue, Siemens.Welrator.PlcLanguages.PLInterface.DictTypes.THT_GLOBDECL_IFR, 1U);
            }
            Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OMSPlusGlobalConst omsPlusGlobalConst = new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.OMSPlusGlobalConst(this.LoadContext.WorkingContext, this.LoadContext.LoadConnection.OfflineTarget);
            omsPlusGlobalConst.RecreateGlobalConstantsFromIFRs(this.LoadContext.LoadConnection.OfflineTarget, this.IfrManagerOnline, constantData, intRefData, structTimestamp, tagTablesToUpload, allOnlineTagTables, allOfflineTags);
            return error;
        }

        /// <summary>
        /// Compares a hash computed from the block's attributes with the hash stored in attribute
        /// 7949. A mismatch is only logged as corrupted-block feedback with a dialog. The returned
        /// Error reflects just the read of the stored hash, so a mismatch does not make the call
        /// fail.
        /// </summary>
        Siemens.Automation.OMSPlus.Managed.Error IPlusTransformatorPrivate.CheckIfrHash(
          Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject)
        {
            ValueTuple<Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult, byte[]> valueTuple = splAsObject.TryGetData<byte[]>(7949U);
            Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.IDataAccessResult dataAccessResult = valueTuple.Item1;
            byte[] storedHash = valueTuple.Item2;
            if (dataAccessResult.Failed)
                return dataAccessResult.ToOmspError();
            var blockAttributesHash = splAsObject.GetBlockAttributesHash();
            if (!blockAttributesHash.SequenceEqual(storedHash))
            {
                Siemens.Welrator.PlcLanguages.Utilities.IFeedback feedback = new Siemens.Welrator.PlcLanguages.Utilities.FeedbackBuilder().SetServiceId("FeedbackBlocklogic").SetMessageId("BL_SECURITY_CORRUPTED_BLOCK").SetDisplayStrategy(Siemens.Automation.CommonServices.DisplayStrategy.FeedbackAndDialog).SetArguments(new object[1] { splAsObject.Name }).Build();
                feedback.Log(this.LoadContext.WorkingContext);
            }
            return dataAccessResult.ToOmspError();
        }
    }
}
