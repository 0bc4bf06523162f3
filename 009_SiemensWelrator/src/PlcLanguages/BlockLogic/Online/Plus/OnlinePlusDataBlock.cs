using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModelCodeConversion;
using static Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClassConversion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.Lang.Blocks.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit;
using Siemens.Welrator.Lang.Create.BlockFactory;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Requests;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Responses;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using OamBlockReadFlags = Siemens.Automation.OnlineAccess.OnlineInterface.OamBlockReadFlags;
using OamBlockLanguage = Siemens.Automation.OnlineAccess.OnlineInterface.OamBlockLanguage;
using DomainModel = Siemens.Automation.DomainModel;
using Blocks = Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;



namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus 
{
  using Model = Siemens.Welrator.Lang.Model;
  using BlockHandling = Siemens.Welrator.Lang.BlockHandling;
	internal sealed class OnlinePlusDataBlock : DataBlockBase, IOnlineDataBlock, IPlusDataBlock, IOnlinePlusBlockInternal, IPropertyContainerExtender, IPropertyContainerForwarder, IServiceProvider, IStructureItemFeature
	{

		private IOnlinePlusLoadRelevantTimestampCache m_LoadRelevantTimestampCache;

		private bool m_StateRegenerating;

		/// <summary>
		/// [Interface, compressed]
		/// </summary>
		private byte[] m_InterfaceDescriptionZip;

		/// <summary>
		/// [compressed]
		/// </summary>
		private List<byte[]> m_BodyDescriptionZip;

		/// <summary>
		/// Comments by language id.
		/// </summary>
		private Dictionary<int, String> m_Comments;

		/// <summary>
		/// Titles by language id.
		/// </summary>
		private Dictionary<int, String> m_Titles;

		/// <summary>
		/// [compressed]
		/// </summary>
		private List<byte[]> m_LineCommentsZip;

		/// <summary>
		/// [compressed]
		/// </summary>
		private List<byte[]> m_XrefInfoZip;

		private bool m_RegisteredForObjectDeleted;

		private bool m_InitialChanged;

		private IFRManagerOnline m_IFRManager;

		private PlusLoadableBinary m_PlusLoadableBinary;

		private IFRManagerOnline IFRManager
		{
			get
			{
				return m_IFRManager ?? (m_IFRManager = new IFRManagerOnline(BlockWorkingContext));
			}
		}

		private byte[] InterfaceDescription
		{
			get
			{
				return IFRManager.UncompressByteArray(DictTypes.DICT_InterfaceDescription, m_InterfaceDescriptionZip);
			}
		}

		private string LineComments
		{
			get
			{
				return m_LineCommentsZip.Count == 0 ? string.Empty : Encoding.UTF8.GetString(IFRManager.UncompressByteArray(DictTypes.DICT_LineComment, m_LineCommentsZip[0]));
			}
		}

		/// <summary>
		/// Length of what the online plcblock has for memory in work memory area.
		/// </summary>
		private long m_WorkMemoryLength = -1;

		/// <summary>
		/// Length of what the online plcblock has for memory in load memory area.
		/// </summary>
		private long m_LoadMemoryLength = -1;

    /// <summary>
    /// Gets the online objects onlinedata as a helper property
    /// </summary>
    private DomainModel.IOnlineObjectData OnlineObjectData
    {
      get
      {
        return CoreObject.GetAttributeSet<DomainModel.IOnlineObjectData>();
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OnlinePlusDataBlock"/> class.
    /// </summary>
    /// <param name="coreObject">The core object.</param>
    /// <param name="serviceCookie">The service cookie.</param>
    public OnlinePlusDataBlock(ICoreObject coreObject, int serviceCookie)
			: base(coreObject, serviceCookie, isOnlineObject: true)
		{
			m_LoadRelevantTimestampCache = new OnlinePlusLoadRelevantTimestampCache(this);
		}

		/// <summary>
		/// Create the deltas from the plus block.
		/// </summary>
		/// <returns></returns>
		protected override ExpandoAttributeSet InitExpandInformation()
		{
			// attributes should all be located in the property collection! not duplicated here.
			var set = base.InitExpandInformation();
			set.AddAttribute(BlockAttribute.UnlinkedStructureFlag);
			set.AddAttribute(BlockAttribute.DBAccessibleFromOPCUA);
			set.AddAttribute(BlockAttribute.DBAccessibleFromWebserver);
			set.AddAttribute(BlockAttribute.ProgramResource);
			set.AddAttribute(BlockAttribute.Retentive);
			set.AddAttribute(BlockAttribute.zzzKnowHowProtectAware);
			set.AddAttribute(BlockAttribute.StructDebugInfosLT8k);
			set.AddAttribute(BlockAttribute.ReadOnly);
			set.AddAttribute(BlockAttribute.InitialValuesChanged);
			set.AddAttribute("Checksum", typeof(int), 0);
			set.AddAttribute("PLCMemoryLocation", typeof(string), string.Empty);
			set.AddAttribute(BlockAttribute.RemoveLineAttribute);
			return set;
		}

		#region IDataBlock
		/// <summary>
		/// Gets whether the data block is accessible from OPC UA.
		/// Can't be set on an online block.
		/// </summary>
		public bool DBAccessibleFromOPCUA
		{
			get
			{
				return CoreObject.GetIECPLExpandoData("DBAccessibleFromOPCUA", true);
			}
			set
			{
				throw new BlockLogicException("DBAccessibleFromOPCUA property can't be set on online block.");
			}
		}

		/// <summary>
		/// Gets whether the data block is accessible from the webserver.
		/// Can't be set on an online block.
		/// </summary>
		public bool DBAccessibleFromWebserver
		{
			get
			{
				return CoreObject.GetIECPLExpandoData("DBAccessibleFromWebserver", true);
			}
			set
			{
				throw new BlockLogicException("DBAccessibleFromWebserver property can't be set on online block.");
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Only visible in interface")]
		bool IPlusDataBlock.OnlySymbolicAccess
		{
			get
			{
				return OnlySymbolicAccess;
			}
			set
			{
				throw new BlockLogicException("OnlySymbolicAccess property can't be set on online block.");
			}
		}

		/// <summary>
		/// Does the detemrination of the DB type for online case.
		/// In online case the teh type is stored in the arrtibute DatablockType.
		/// The OfType and OfNumber sare stored for specific DB's
		/// </summary>
		/// <value>The datablock type.</value>
		public DatablockTypeStructure DatablockType
		{
			get
			{
				// DBNONE marks an uncomputed cache. The type and the generated-from link are
				// worked out once, on first access.
				if (m_DatablockTypeStructure.Type == BlockHandling.DOLExternal.DatablockType.DBNONE)
				{
					m_DatablockTypeStructure.Type = GeneralDatablockSourceData.Type.ToBlockHandlingDatablockType();
					m_DatablockTypeStructure.OfType = new BlockId(GeneralDatablockSourceData.OfType.ToBlockClass(), GeneralDatablockSourceData.OfNumber, string.Empty);


					if (m_DatablockTypeStructure.Type == BlockHandling.DOLExternal.DatablockType.DBINSTANCE
					 || m_DatablockTypeStructure.Type == BlockHandling.DOLExternal.DatablockType.DBWWW)
					{
						var objectIsGeneratedFrom = CoreObject.GetLinkedObject(Model.Blocks.DataBlockData.IsGeneratedFrom);
						var foundBlocks = BlockFactory.FindBlockByAddress(ControllerTarget, m_DatablockTypeStructure.OfType.BlockClass, GeneralDatablockSourceData.OfNumber);

						// A link is fixed only when exactly one block has that address; it is
						// moved when it points to another block.
						if (foundBlocks != null && foundBlocks.Length == 1 && foundBlocks[0] != null)
						{
							if (objectIsGeneratedFrom != null)
							{
								if (!objectIsGeneratedFrom.Id.Equals(foundBlocks[0].Id))
								{
									CoreObject.RemoveLink(Model.Blocks.DataBlockData.IsGeneratedFrom, objectIsGeneratedFrom);
									objectIsGeneratedFrom = null; // do a new link after the object has been find
								}
							}

							if (objectIsGeneratedFrom == null)
							{
								//objectIsGeneratedFrom should be always null because we don't have CCE in Online
								foundBlocks[0].AddLink(DomainModel.FunctionalObjectData.GeneratedByThis, CoreObject);
							}
						}
					} // do nothing for DbUserType and DbSystemDelayData (no links exist to handle)

					else if (m_DatablockTypeStructure.Type == BlockHandling.DOLExternal.DatablockType.DBPARAMETER)
					{
						var objectIsGeneratedFromMaster = CoreObject.GetLinkedObject(Model.Blocks.DataBlockData.GeneratedFromMaster);
						var foundBlocks = BlockFactory.FindBlockByAddress(ControllerTarget, m_DatablockTypeStructure.OfType.BlockClass, GeneralDatablockSourceData.OfNumber);

						if (foundBlocks != null && foundBlocks.Length == 1 && foundBlocks[0] != null)
						{
							if (objectIsGeneratedFromMaster != null)
							{
								if (!objectIsGeneratedFromMaster.Id.Equals(foundBlocks[0].Id))
								{
									CoreObject.RemoveLink(Model.Blocks.DataBlockData.GeneratedFromMaster, objectIsGeneratedFromMaster);
									objectIsGeneratedFromMaster = null; // do a new link after the object has been find
								}
							}

							if (objectIsGeneratedFromMaster == null)
							{
								//objectIsGeneratedFrom should be always null because we don't have CCE in online
								foundBlocks[0].AddLink(Model.Blocks.DataTypeData.GeneratedByThis, CoreObject);
							}
						}
					}
				}
				return m_DatablockTypeStructure;
			}
		}
		#endregion

		#region IOnlineDataBlock Members

		/// <summary>
		/// Regenerates the block after a ReadFromController.
		/// Already existing Declrowss, Flowcharts and CompileUnits will be deleted.
		/// </summary>
		/// <returns>true if regeneration was successful, else false.</returns>
		bool IOnlineBlock.Regenerate()
		{
			// Re-entrancy guard: Set(Internal_Regenerate) below can cause another block save that
			// calls back into Regenerate; returning true here leaves regeneration to a later call
			// instead of recursing.
			if (m_StateRegenerating)
			{
				// The regeneration code below tries to regenerate the loadable and interface timestamps.
				// From the point of view of the block interface regeneration is synchronously called. Interface.Regenerate() does not hit IBlockInterfaceOnlineFull.RegenerateFromIFR()
				// because before it even accesses IBlockInterface.Timestamps property (which we don't have complete here).
				// However the code iterates the compile units. In case we are here due to saving another block referenced by myself the PCU compile will hit ITimestamps interface.
				// This is an ugly case because timestamps will be persisted but information is required to do this!
				// So whenever we hit this case (=other referenced block save loop), we abort here and regeneration is done the next time.
				return true;
			}

			var loadableBinary = LoadableBinary;
			if (loadableBinary == null || !loadableBinary.IsValid)
			{
				if (((IOnlinePlusBlockInternal)this).Read(OamBlockReadFlags.None) != 0)
				{
					return false;
				}
			}

			bool regenerationSuccessful;
			if (m_LoadRelevantTimestampCache.IsValid)
			{
				regenerationSuccessful = true;
			}
			else
			{
				// The flag stays true only while the cache is being filled, so a nested Regenerate
				// call returns early. It is cleared even if Internal_Regenerate throws.
				m_StateRegenerating = true;
				try
				{
					regenerationSuccessful = m_LoadRelevantTimestampCache.Set(Internal_Regenerate);
				}
				finally
				{
					m_StateRegenerating = false;
				}
			}

			var blockInterface = BlockInterface as Lang.PLInternal.BlockInterface.IBlockInterfaceOnlineBinary;
			if (blockInterface != null)
			{
				bool initialValuesChanged = false;
				object initialValuesChangedAttribute = ((IExpandoAttributeAccess)this).GetExpandoBlockAttribute("InitialValuesChanged");
				if (initialValuesChangedAttribute != null)
				{
					initialValuesChanged = (bool)initialValuesChangedAttribute;
				}

				var structureSignature = Lang.BlockInterface.DOL.Services.MemoryLayoutSignature.SignatureFacade.Instance.GetStructureSignature(CoreObject);
				// Start values go with the structure signature and current values do not, so
				// DissectOnlineBinary can check the start layout against the interface that was
				// just regenerated.
				var initialBinary = new OnlineBinary(m_PlusLoadableBinary.InitialRetainBuffer, m_PlusLoadableBinary.InitialVolatileBuffer, m_PlusLoadableBinary.InitialClassicBuffer, structureSignature);
				var actualBinary = new OnlineBinary(m_PlusLoadableBinary.ActualRetainBuffer, m_PlusLoadableBinary.ActualVolatileBuffer, m_PlusLoadableBinary.ActualClassicBuffer);

				blockInterface.DissectOnlineBinary(initialBinary, actualBinary, initialValuesChanged);
			}

			return regenerationSuccessful;
		}


		void IOnlineBlock.Reload()
		{
			DlcLocater.LoadDlc<Automation.DomainServices.IOnlineCommandInvoke>("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke").Invoke(() => GeneralBlockSourceData.CompileArtifacts = Model.Blocks.CompileNeededFor.Code);
		}

		#endregion

		int IOnlinePlusBlockInternal.UpdateInstance(OmspBlock omsBlock)
		{
			return ((IOnlinePlusBlockInternal)this).UpdateInstance(omsBlock, GetDefaultFeedbackContext(), null);
		}

		int IOnlinePlusBlockInternal.UpdateInstance(OmspBlock omsBlock, IFeedbackContext feedbackContext, IMessageCell parentMessage)
		{
			int retVal = 0;
			if (omsBlock == null)
			{
				return retVal;
			}

			try
			{
				SuspendWriteNotifications = true;
				using (TimeStamps.LockoutChanges())
				{
					byte[] identES = omsBlock.IdentES;
					bool identESContainsTimeStamps = false;
					// Child objects are cleared only when the controller's last-modified time
					// differs from the stored load-relevant timestamp, so an unchanged block keeps
					// its regenerated content.
					if (TimeStamps.LoadRelevantModified != omsBlock.LastModified)
					{
						// Delete all child objects (CUs, Declrows, etc ...) of the datablock
						ResetInstance();
					}

					LoadObject.LoadType = "PLUSBLOCK";

					if (identES != null && identES.Length > 0)
					{
						retVal = ApplyIdentESData(omsBlock, out identESContainsTimeStamps);
						// A negative result means the IdentES data could not be unpacked. Only the
						// basic identity from the block header is applied, a warning is logged,
						// and the plus data is skipped.
						if (retVal < 0)
						{
							Name = omsBlock.Name;
							Number = omsBlock.Number;
							var blockType = omsBlock.Type;
							GeneralBlockSourceData.BlockType = blockType.ToBlockType();

							if (CoreObject.IsTypeOf(Model.Blocks.OnlineTechnologicalDataBlockData.FullName))
							{
								GeneralDatablockSourceData.Technology = Model.Blocks.DataBlockTechnology.TECHNOLOGICAL;
							}
							else
							{
								ICoreAttributes.Subtype = blockType.ToString();
							}

							//Return an feedback message for the invalid version
							OnlineUtilities.LogInvalidVersionWarning(feedbackContext, ICoreAttributes.Name, parentMessage);
							return retVal;
						}
					}

					UpdateTargetConfigTypeName();

					ApplyOmsPlusData(omsBlock, !identESContainsTimeStamps);
				}
			}
			finally
			{
				SuspendWriteNotifications = false;
			}

			// A non-CPU block whose timestamp cache was reset by ResetInstance is reported as
			// deleted, so listeners drop their stale view.
			if (omsBlock.Language != OamBlockLanguage.OAM_LANG_37_CPU_DB.ToBlockHandlingLanguage() && !m_LoadRelevantTimestampCache.IsValid)
			{
				FireBlockDeletedEvent();
			}
			return retVal;
		}

		int IOnlinePlusBlockInternal.Read(OamBlockReadFlags oamReadFlags)
		{
			OmspBlock onlineObject = null;
			// -1 means the block is not supported or could not be read; 0 means the block was read
			// and applied.
			if (!this.IsSupported(false))
			{
				return -1;// maybe what we do here is not true
			}

			var hardwareService = GetLanguageService(typeof(IOnlineBlockService)) as IOnlineBlockService;
			if (hardwareService != null)
			{
				onlineObject = (OmspBlock)hardwareService.ReadBlock(ControllerTarget,
																		GeneralBlockSourceData.BlockType.ToOamBlockType(),
																		GeneralBlockSourceData.Number,
																		oamReadFlags);
			}

			if (onlineObject != null)
			{
				// The loadable binary must exist before UpdateInstance, because ApplyOmsPlusData
				// writes the buffers and memory sizes into it.
				GetOrCreateLoadableBinary();
				((IOnlinePlusBlockInternal)this).UpdateInstance(onlineObject);
			}
			else
			{
				return -1;
			}
			return 0;
		}

		#region IOnlineDataBlock
		bool IOnlineDataBlock.GetCurrentWorkMemoryBuffers(bool readFromAS, out OnlineBinary currentValues)
		{
			var handler = (IOnlineDbValuesModifyer)BlockWorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockModificationService");
			return handler.ReadActualValuesFromDb(ControllerTarget, out currentValues, CoreObject);
		}

		bool IOnlineDataBlock.GetCurrentLoadMemoryBuffers(out OnlineBinary initialValues)
		{
			var handler = (IOnlineDbValuesModifyer)BlockWorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockModificationService");
			return handler.ReadInitialValuesFromDb(ControllerTarget, out initialValues, CoreObject);
		}

		bool IOnlineDataBlock.IsApplicationCreated()
		{
			return this.IsCpuDb();
		}

		#endregion

		bool IOnlineDataBlock.IsInitialChanged()
		{
			return m_InitialChanged;
		}

    /// <summary>
    /// <see cref="ICompileUnitCollection"/>
    /// Regenerates the block before the compile units are returned.
    /// Overwrites the CompileUnits method
    /// </summary>
    public override ICompileUnitCollection CompileUnits
    {
      get
      {
        if (CoreObject.IsDeleting || CoreObject.IsDeleted)
        {
          return base.CompileUnits;
        }

        bool regenerationFailed = false;

        // The relevant API which is a normal block interface open is based on an emulated deactivation of the online UI during regeneration 
        // to prevent a user from doing operations during the regeneration, which could lead to two regenerations at the same time.
        // Because we currently do not have such an online deactivation by an emulated modal mode, simulate one using an invoke.
        var commandInvoke = (Automation.DomainServices.IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
        // Regeneration runs inside the online command invoke, which stands in for a modal lockout
        // so that two regenerations cannot overlap.
        commandInvoke.Invoke(() => regenerationFailed = !((IOnlineBlock)this).Regenerate());

        if (!regenerationFailed)
        {
          return base.CompileUnits;
        }

        // If regeneration failed, a new, unregenerated collection is returned instead of the base
        // one.
        var apiService = new CompileUnitCollection(this, false, this.NotificationBroker);
        return apiService;

      }
    }

    /// <summary>
    /// Gets the length of the plc memory.
    /// </summary>
    /// <returns></returns>
    public override long GetWorkMemoryLength()
    {
      return m_WorkMemoryLength;
    }

    /// <summary>
    /// Gets the length of what the online plcblock has for memory in load memory area.
    /// </summary>
    /// <returns></returns>
    public override long GetLoadMemoryLength()
    {
      return m_LoadMemoryLength;
    }

		/// <summary>
		/// Do preparation for pvc here.
		/// Online block already exist: so just initialize instance.
		/// </summary>
		protected override void DoBlockPreparationForPvc()
		{
			if (!this.IsSupported(true))
			{
				return;
			}

			if (CurrentChangeState != ChangeState.Uploaded) // not interested in! not to prepare for PVC
			{
				return;
			}

			var hardwareService = GetLanguageService<IOnlineBlockService>();
			if (hardwareService == null)
			{
				return;
			}

			if (!hardwareService.Connect(ControllerTarget, NeededProtectionLevel.DbRead_Read, askUserForPassword: true).IsSuccess)
			{
				return;
			}

			var onlineObject = (OmspBlock)hardwareService.ReadBlock(ControllerTarget,
																		Blocktype.ToOamBlockType(),
																		Number,
																		OamBlockReadFlags.None);
			if (onlineObject != null)
			{
				var commandInvoke = (Automation.DomainServices.IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
				try
				{
					commandInvoke.Invoke(() => { var loadableBinary = LoadableBinary; ((IOnlinePlusBlockInternal)this).UpdateInstance(onlineObject); });
				}
				finally
				{
					hardwareService.Disconnect(ControllerTarget);
				}
				return;
			}

			hardwareService.Disconnect(ControllerTarget);
		}



		#region IBaseLoadObjectBlock Memberss
		/// <summary>
		/// <see cref="IBaseLoadObjectBlock"/>
		/// Gets the loadable binary.
		/// </summary>
		public override IBaseLoadableBinary LoadableBinary
		{
			get
			{
				// don't allow to get information from the online binaries we first need to update the instance.
				if (CurrentChangeState == ChangeState.ValuesModified || ICoreAttributes.Subtype == "DB.CPU")
				{
					return m_PlusLoadableBinary;
				}
				if (((IOnlinePlusBlockInternal)this).Read(OamBlockReadFlags.None) != 0)
				{
					m_PlusLoadableBinary = null;
				}
				return m_PlusLoadableBinary;
			}
		}

		/// <summary>
		/// <see cref="IBaseLoadObjectBlock"/>
		/// Has the loadable binary.
		/// </summary>
		public override bool HasLoadableBinary
		{
			get
			{
				// Reports a binary only in the ValuesModified state, even when one is cached.
				return m_PlusLoadableBinary != null && CurrentChangeState == ChangeState.ValuesModified;
			}
		}

		/// <summary>
		/// <see cref="IBaseLoadObjectBlock"/>
		/// Gets or creates the loadable binary.
		/// </summary>
		/// <returns></returns>
		public override IBaseLoadableBinary GetOrCreateLoadableBinary()
		{
			// tests only if loadable is assigned
			if (m_PlusLoadableBinary == null || !m_PlusLoadableBinary.IsValid)
			{
				// but we want this request otherwise no compile unit can be regenerated
				m_PlusLoadableBinary = PlusLoadableBinary.GetOrCreateLoadableBinary(this, true);
			}
			return m_PlusLoadableBinary;
		}
		#endregion

		#region ILanguageServiceProvider
		/// <summary>
		/// Gets the language service.
		/// </summary>
		/// <param name="serviceName">Name of the service.</param>
		/// <returns></returns>
		public override object GetLanguageService(string serviceName)
		{
			if (serviceName == typeof(IFeedbackContext).FullName)
			{
				return FeedbackContext;
			}

			if (serviceName == typeof(IBlockService).FullName)
			{
				return this.GetCommonService<IBlockService>(BlockWorkingContext);
			}

			if (serviceName == typeof(IOnlineBlockService).FullName)
			{
				return BlockWorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService") as IOnlineBlockService;
			}

			var result = base.GetLanguageService(serviceName);
			if (result != null)
			{
				return result;
			}
			return LanguageServiceContainer.GetLanguageService(serviceName);
		}
		#endregion

		#region IExtensibleDomainInterface Members
		/// <summary>
		/// Occurs when [block deleted].
		/// </summary>
		public override event BlockDeleted BlockDeleted
		{
			add
			{
				base.BlockDeleted += value;
				if (PLC.Environment == Welrator.Lang.Blocks.DOLExternal.TargetEnvironment.GarnovioFull || PLC.Environment == Welrator.Lang.Blocks.DOLExternal.TargetEnvironment.GARNOVIO_ONLY)
				{
					var coreObjectEvents = CoreObject as Automation.ObjectFrame.Events.ICoreObjectEvents;
					if (coreObjectEvents != null)
					{
						coreObjectEvents.ObjectDeletedEvent += OnlineObjectDeletedEvent;
					}
					m_RegisteredForObjectDeleted = true;
				}
			}
			remove
			{
				base.BlockDeleted -= value;
				if (PLC.Environment == Welrator.Lang.Blocks.DOLExternal.TargetEnvironment.GarnovioFull || PLC.Environment == Welrator.Lang.Blocks.DOLExternal.TargetEnvironment.GARNOVIO_ONLY)
				{
					var coreObjectEvents = CoreObject as Automation.ObjectFrame.Events.ICoreObjectEvents;
					if (coreObjectEvents != null)
					{
						// The remove accessor unsubscribes the deleted handler and clears the
						// flag, so the check below does nothing in the GARNOVIO environments;
						// outside them it unsubscribes only when an earlier add registered.
						coreObjectEvents.ObjectDeletedEvent -= OnlineObjectDeletedEvent;
					}
					m_RegisteredForObjectDeleted = false;
				}

				if (m_RegisteredForObjectDeleted)
				{
					m_RegisteredForObjectDeleted = false;
					var registeredEvents = CoreObject as Automation.ObjectFrame.Events.ICoreObjectEvents;
					if (registeredEvents != null)
					{
						registeredEvents.ObjectDeletedEvent -= OnlineObjectDeletedEvent;
					}
				}
			}
		}

		/// <summary>
		/// Called when [online core object deleted event].
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void OnlineObjectDeletedEvent(object sender, Automation.ObjectFrame.Events.CoreObjectEventArgs e)
		{
			FireBlockDeletedEvent();
		}

		#endregion

		/// <summary>
		/// Creates the open mode provider.
		/// </summary>
		/// <returns></returns>
		protected override OpenModeProvider.OpenModeProviderBase CreateOpenModeProvider()
		{
			var identConsistencyManager = BlockWorkingContext.DlcManager.LoadByDlcId<Siemens.Welrator.PlcLanguages.BlockEditorFrame.IIdentConsistencyManager>(Utilities.DlcIds.Iecpl.Frame.IdentConsistencyManager);
			return new OpenModeProvider.OnlineBlockOpenModeProvider<OnlinePlusDataBlock>(this, identConsistencyManager);
		}

		/// <summary>
		/// Regenerates the block after having read it.
		/// </summary>
		/// <returns>True iff regeneration was successful.</returns>
		internal bool Internal_Regenerate()
		{
			// damn sanity check: if my internal type is still unknown, nothing can be done for me.
			// this might happen if someone only calls ReadFromController(true)
			if (DatablockType.Type == BlockHandling.DOLExternal.DatablockType.DBNONE)
			{
				return false;
			}

			// Removes local identifier
			using (IdentManager.Register(Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.OverwriteUploadMode))
			{
				var apiService = base.CompileUnits;
				if (apiService != null)
				{
					apiService.DeleteAll();
				}
				// We want to delete also the trefs and not only the aggregations because we set the aggregation of "References" to NearlyAggregation
				using (var allChildren = CoreObject.GetLinkedObjects(Model.Blocks.DataBlockData.Children, GetLinkedObjectsFlags.GetTRefs))
				{
					// The loop runs backwards because Delete can take entries out of the linked
					// collection while it is being walked.
					for (int i = allChildren.Count - 1; i >= 0; i--)
					{
						var co = allChildren[i];
						// The loadable binary, ident container, code data bags and type references
						// survive; everything else under Children is rebuilt from the controller
						// data.
						if (!co.IsDeleted && !co.IsDeleting && !co.IsTypeOf(Model.Blocks.LoadablePlusDataBlockData.FullName)
																&& !co.IsTypeOf(Model.Idents.IdentContainerData.FullName)
																&& !co.GetObjectType().IsTypeOf(Model.DataBags.StandardCodeBlockDataBagData.FullName)
																&& !co.IsTRef)
						{
							co.Delete();
						}
					}
				}

				IdentManager.PrepareIdentManagerForUpload();
			}

			if (ICoreAttributes.Subtype == "DB.CPU")
			{
				// By default a CPU DB is sized from the current classic buffer. An unlinked block
				// uses the start-value buffer length instead.
				uint classicLength = (uint)m_PlusLoadableBinary.ActualClassicBuffer.Length;
				if (CoreObject.GetIECPLExpandoData(BlockAttribute.UnlinkedStructureFlag.ToString(), false))
				{
					classicLength = (uint)m_PlusLoadableBinary.InitialClassicBuffer.Length;
				}
				if (!((IBlockInterfaceOnline)BlockInterface).RegenerateCpuDbFromMc7(classicLength))
				{
					return false;
				}
			}
			else
			{
				if (!((IBlockInterfaceOnline)BlockInterface).RegenerateFromIFR(InterfaceDescription, LineComments))
				{
					return false;
				}
			}

			// Compile units must exist before titles, comments and cross references are applied,
			// because the cross reference data refers to them.
			if (!Regenerate_CompileUnits())
			{
				return false;
			}

			if (!RegenerateCommentAndTitle())
			{
				return false;
			}
			RegenerateXrefInfos(new List<Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo>());

			OnlineUpgradeService.RunDeferredUpgrade(this);

			Flush();
			// This marks the block as regenerated; Reload sets the state back to Code to force a
			// rebuild.
			GeneralBlockSourceData.CompileArtifacts = Model.Blocks.CompileNeededFor.Block;

			return true;
		}


		/// <summary>
		/// Regenerate the compile units from online.
		/// </summary>
		/// <returns></returns>
		private bool Regenerate_CompileUnits()
		{
			var apiService = base.CompileUnits;
			if (apiService != null)
			{
				apiService.DeleteAll();
			}

			if (m_BodyDescriptionZip.Count == 0)
			{
				return true;
			}

			XmlReaderSettings settings = SecureXmlExtensions.CreateStandardXmlReaderSettings();

			foreach (byte[] bodyDescriptionZip in m_BodyDescriptionZip)
			{
				if (bodyDescriptionZip == null || bodyDescriptionZip.Length == 0)
				{
					continue;
				}

				var bodyDescription = IFRManager.UncompressByteArray(DictTypes.DICT_BodyDescription, bodyDescriptionZip);
				using (var reader = XmlReader.Create(new StringReader(Encoding.UTF8.GetString(bodyDescription)), settings))
				{
					bool bContinue = true;
					while (bContinue)
					{
						// create a new compile unit from the stuff
						if (reader.NodeType == XmlNodeType.Element && reader.Name == "Network")
						{
							string lang = reader.GetAttribute("Lang");
							string blockProgrammingContext = reader.GetAttribute("ProgrammingContext");
							string refID = reader.GetAttribute("RefID");

							string networkXml = null;
							// Moves from the Network element to its first child. If that child is
							// an element, ReadOuterXml reads it and leaves the reader on the node
							// after it. The loop therefore checks the current node again without
							// calling Read, so a sibling Network that follows directly is not
							// skipped.
							reader.Read();
							if (reader.NodeType == XmlNodeType.Element)
							{
								networkXml = reader.ReadOuterXml();
							}

							// RefID and Lang must be present and valid. A missing or unknown value
							// throws here rather than being skipped.
							Int32 index = Convert.ToInt32(refID);
							var language = (BlockHandling.DOLExternal.ProgrammingLanguage)Enum.Parse(typeof(BlockHandling.DOLExternal.ProgrammingLanguage), lang);
							var compileUnit = ((CompileUnitCollection)CompileUnits).GetBuilderForXmlImport(index).
											SetProgrammingContext(blockProgrammingContext).
											SetLanguage(language).
											SetProgrammingContext(blockProgrammingContext).Instance;

							// The new unit is always appended at the end, so networks keep their
							// document order across all body chunks.
							if (!CompileUnits.InsertCompileUnitAt(CompileUnits.Count, compileUnit))
							{
								// A unit that could not be inserted is deleted so it is not left
								// orphaned, and the rebuild stops.
								compileUnit.CoreObject.Delete();
								return false;
							}

							if (!String.IsNullOrEmpty(networkXml))
							{
								compileUnit.Xml = networkXml;
							}
						}
						else
						{
							bContinue = reader.Read();
						}
					} // bContinue
				} // using
			}

			return true;
		}

		/// <summary>
		/// Regenerates the merged block idents and xref infos.
		/// </summary>
		/// <param name="mergedBlockIdents">The merged block idents.</param>
		private void RegenerateXrefInfos(IList<Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo> mergedBlockIdents)
		{
			if (m_XrefInfoZip != null && m_XrefInfoZip.Count > 0)
			{
				// xrefinfo is only needed for cross reference so we read ref info always
				var allXrefIfrs = m_XrefInfoZip.Select(xrefInfoZip => IFRManager.UncompressByteArray(DictTypes.XDBDICT_XrefInfo, xrefInfoZip))
											.Where(xrefInfo => xrefInfo != null && xrefInfo.Length > 0)
											.Select(xrefInfo => Encoding.UTF8.GetString(xrefInfo));
				Lang.IFR.IfrBlockExtensionDataSupport.Deserialize(this, allXrefIfrs.ToList(), mergedBlockIdents);
			}
		}

		/// <summary>
		/// Regenerates the comment and title.
		/// </summary>
		/// <returns>
		///   <c>true</c> if regeneration of comment and title won't fail.
		/// otherwise, <c>false</c>.
		/// </returns>
		private bool RegenerateCommentAndTitle()
		{
			if (!GetTitleOrComment(m_Titles, true))
			{
				return false;
			}
			if (!GetTitleOrComment(m_Comments, false))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Gets the title or comment.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="isTitle">if set to <c>true</c> [is title].</param>
		/// <returns>
		///   <c>true</c> if regeneration of title or comment won't fail.
		/// otherwise, <c>false</c>.
		/// </returns>
		private bool GetTitleOrComment(ICollection<KeyValuePair<int, string>> values, bool isTitle)
		{
			if (values.Count == 0)
			{
				return true;
			}

			foreach (var item in values)
			{
				int language = item.Key;
				System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
				// Language id 0 means the current UI culture. Any other id is treated as an LCID,
				// and cultures the project cannot add are skipped silently.
				if (language != 0)
				{
					culture = new System.Globalization.CultureInfo(language);
					if (Lang.Toolbox.CommentUtilities.AddCulture(CoreObject.Context, culture) == null)
					{
						// no support to add custom culture
						continue;
					}
				}
				string value = item.Value;
				if (isTitle)
				{
					Header.SetTitle(value, culture);
				}
				else
				{
					Header.SetComment(value, culture);
				}
			}

			return true;
		}

		/// <summary>
		/// Resets the instance for metatag update.
		/// </summary>
		/// <returns></returns>
		private void ResetInstance()
		{
			//'Remove all Child Objects of the Datablock like CompileUnits, Declaration rows and so on
			var apiService = base.CompileUnits;
			if (apiService != null)
			{
				apiService.DeleteAll();
			}

			ExpandoInformation.ResetToDefaults();

			// StandardCodeBlockDataBag childs caused code to regenerate even though nothing has changed
			// Fix it by removing this objects as soon as data is refreshed from target.
			var standardCodeBlockDataBagTypeInfo = CoreObject.Context.Meta.GetObjectType(Model.DataBags.StandardCodeBlockDataBagData.TypeId);
			using (var codeBags = CoreObject.GetLinkedObjects(Model.Blocks.DataBlockData.Children, standardCodeBlockDataBagTypeInfo, GetLinkedObjectsFlags.GetTRefs))
			{
				CoreObject.Context.DeleteObjects(codeBags.ToArray());
			}

			// reset at this point here to ensure next llop of regenerations is done correctly.
			m_LoadRelevantTimestampCache.Reset();
		}


		#region IPropertyContainerExtender Members

		/// <summary>
		/// Occurs when object has been changed.
		/// </summary>
		event EventHandler Automation.Basics.DataBinding.IPropertyContainerExtender.ObjectChanged
		{
			add
			{
				if (value != null)
				{
					// The handler is added only once; adding the same delegate again does nothing.
					if (ExtenderObjectChangedHandler == null || Array.IndexOf(ExtenderObjectChangedHandler.GetInvocationList(), value) < 0)
					{
						ExtenderObjectChangedHandler += value;
					}
				}
			}
			remove
			{
				if (value != null)
				{
					ExtenderObjectChangedHandler -= value;
				}
			}
		}

		/// <seealso cref="IPropertyContainerExtender.Properties"/>
		IList<string> Automation.Basics.DataBinding.IPropertyContainerExtender.Properties
		{
			get
			{
				return IecplPropertyContainer.Properties;
			}
		}

		/// <seealso cref="IPropertyContainerExtender.this"/>
		IPropertyAdapter Automation.Basics.DataBinding.IPropertyContainerExtender.this[String name]
		{
			get
			{
				InitializePropertyAdapterDictionaryIfRequired();
				return IecplPropertyContainer[name];
			}
		}
		#endregion

		#region IServiceProvider Members


		object IServiceProvider.GetService(Type serviceType)
		{
			//Retrieve the service object
			if (serviceType == typeof(IStructureItemFeature))
			{
				return this;
			}

			if (serviceType == typeof(IOnlineDataBlock))
			{
				return this;
			}

			return Base_GetService(serviceType);
		}

		#endregion

		#region IPropertyContainerForwarder Members

		/// <summary>
		/// Occurs when [object changed].
		/// </summary>
		event EventHandler IPropertyContainerForwarder.ObjectChanged
		{
			add
			{
				if (value != null)
				{
					if (ForwarderObjectChangedHandler == null || Array.IndexOf(ForwarderObjectChangedHandler.GetInvocationList(), value) < 0)
					{
						ForwarderObjectChangedHandler += value;
					}
				}
			}
			remove
			{
				if (value != null)
				{
					ForwarderObjectChangedHandler -= value;
				}
			}
		}

		/// <seealso cref="IPropertyContainerForwarder.Properties"/>
		IList<string> IPropertyContainerForwarder.Properties
		{
			get
			{
				return IecplPropertyContainer.Properties;
			}
		}

		/// <seealso cref="IPropertyContainerForwarder.this"/>
		IPropertyAdapter IPropertyContainerForwarder.this[String name]
		{
			get
			{
				InitializePropertyAdapterDictionaryIfRequired();
				return IecplPropertyContainer[name];
			}
		}
		#endregion

		#region IBusinessLogicObject Members

		/// <summary>
		/// Intentionally empty: initialization happens in OnCreate and UpdateInstance.
		/// </summary>
		public override void OnInitialize(ICoreObject obj, IInitializeParams initParams)
		{

		}
		#endregion

		#region IStructureItemFeature Members

		bool IStructureItemFeature.HasFeature(string feature)
		{
			return false;
		}

		#endregion

		/// <summary>
		/// Initializes the property adapter dictionary if required.
		/// </summary>
		protected override void InitializePropertyAdapterDictionaryIfRequired()
		{
			if (PropertyAdapterDictionary == null)
			{
				PropertyAdapterDictionary = new PropertyAdapterDictionaryPlusDataBlock(this);
				var ownCompareStateObject = new PropertyAdapterOnlineCompareState(this, "OwnCompareState", typeof(DomainModel.OnlineCompareState), true);
				((IPropertyAdapterExtend)ownCompareStateObject).AccessPrefix = typeof(DomainModel.IOnlineObjectData).FullName;
				PropertyAdapterDictionary.AddAdapter("OwnCompareState", ownCompareStateObject);
				PropertyAdapterDictionary.SetReadOnly(true);
			}
		}

		/// <summary>
		/// CanOpen is true when the block is there in the intern buffer
		/// or when it can be laoded from the plc.
		/// </summary>
		/// <returns></returns>
		public override bool CanOpen()
		{
			var canOpen = false;
			var baseName = CoreObject.GetLinkedObject(DomainModel.SWObjectData.IsDerivedFrom);
			if (baseName != null)
			{
				return true;
			}

			// A valid timestamp cache means the regenerated content is still current, so no
			// controller connection is needed.
			if (m_LoadRelevantTimestampCache.IsValid)
			{
				return true;
			}


			if (!this.IsSupported(false))
			{
				return false;
			}

			var onlineService = GetLanguageService(typeof(IOnlineBlockService)) as IOnlineBlockService;
			if (onlineService == null)
			{
				throw new BlockLogicException("Fatal: Could not load ONLINE block service");
			}

			var result = onlineService.Connect(ControllerTarget, NeededProtectionLevel.DbRead_Read, askUserForPassword: true);
			if (result.IsSuccess)
			{
				var commandInvoke = (Automation.DomainServices.IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
				commandInvoke.Invoke(() => canOpen = ((IOnlineBlock)this).Regenerate());
				onlineService.Disconnect(ControllerTarget);
			}

			return canOpen;
		}

		/// <summary>
		/// CanOpen is true when the block is there in the intern buffer
		/// or when it can be loaded from the plc. also handles read only
		/// </summary>
		/// <param name="readOnly"></param>
		/// <returns></returns>
		public override IMessageCell CanOpen(bool readOnly)
		{
			IMessageCell errorMessage;

			if (IsOpen)
			{
				return null;
			}

			if (!this.IsSupported(out errorMessage, true))
			{
				return errorMessage;
			}

			var onlineService = (IOnlineBlockService)BlockWorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService");
			if (onlineService == null)
			{
				throw new BlockLogicException("Fatal: Could not load ONLINE block service");
			}

			var feedbackContext = FeedbackContext ?? this.GetCommonService<IFeedbackService>(BlockWorkingContext).DefaultContext;

			var expandoAttSet = CoreObject.GetAttributeSet(typeof(Model.Blocks.IExpandoInformationData)) as Automation.ObjectFrame.IGenericAttributeSet;
			if (expandoAttSet != null && expandoAttSet.GetAttribute("InvalidOnlineVersion") != null && (bool)expandoAttSet.GetAttribute("InvalidOnlineVersion"))
			{
				var parameters = new MessageCellParameters(null, @"'" + Name + @"'");
				return feedbackContext.Log("FeedbackBlocklogic", "BL_INVALID_ONLINE_VERSION", DisplayStrategy.Dialog, parameters);
			}

			// connect hardware ...
			NeededProtectionLevel protectionLevel = NeededProtectionLevel.DbRead_Read;
			if (!readOnly)
			{
				protectionLevel = NeededProtectionLevel.DbRead_Write;
			}

			var result = onlineService.Connect(ControllerTarget, protectionLevel, askUserForPassword: true);
			if (!result.IsSuccess)
			{
				errorMessage = result.Message	?? feedbackContext.Log("140", "16662", DisplayStrategy.DefaultOutput, null);
				return errorMessage;
			}

			try
			{
			var onlineObject = (OmspBlock)onlineService.ReadBlock(ControllerTarget, Blocktype.ToOamBlockType(), Number, OamBlockReadFlags.None);
			if (onlineObject == null)
			{
				errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_BLOCK_MISSING", DisplayStrategy.DefaultOutput, null);
			}
			else
			{
				if (!onlineObject.ApplicationCreated)
				{
					var sb = new StringBuilder();
					// The first four IdentES bytes are joined as decimal text. This is done only
					// for blocks not created by an application.
					for (int k = 0; k <= 3; k++)
					{
						sb.Append(onlineObject.IdentES[k]);
					}
					string outputAny = sb.ToString();

					if (outputAny == "144002")
					{
						var parameters = new MessageCellParameters(null, @"'" + onlineObject.Name + @"'");
						errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_105BLOCK_NOT_OPENABLE", DisplayStrategy.MessageDialogOk, parameters);
						return errorMessage;
					}
				}

				var commandInvoke = (Automation.DomainServices.IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
				commandInvoke.Invoke(() =>
				{
					errorMessage = feedbackContext.LastMessage;
					// LastMessage is captured before the update so it can be told whether the
					// update logged a new message. If it did not, a generic regenerate-failed
					// message is logged instead.
					if (((IOnlinePlusBlockInternal)this).UpdateInstance(onlineObject) == 0)
					{
						errorMessage = null;
						// Regenerate runs only when the block's compatibility version matches the
						// PLC; a mismatch is reported as a failed regeneration.
						if (!(PLC.CompatibilityVersion.Equals(CompatibilityVersion) && ((IOnlineBlock)this).Regenerate()))
						{
							errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_REGENERATE_BLOCK_FAILED", DisplayStrategy.DefaultOutput, new MessageCellParameters(null, Name));
						}
					}
					else
					{
						if (feedbackContext.LastMessage == null || ReferenceEquals(errorMessage, feedbackContext.LastMessage))
						{
							errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_REGENERATE_BLOCK_FAILED", DisplayStrategy.DefaultOutput, new MessageCellParameters(null, Name));
						}
						else
						{
							errorMessage = feedbackContext.LastMessage;
						}
					}
				});
			}
			}
			finally
			{
				// disconnect, also when the update or the regeneration throws!
				onlineService.Disconnect(ControllerTarget);
			}
			return errorMessage;
		}

    /// <summary>
    /// Gets the related objects
    /// Workaround see FB-1054 for details
    /// </summary>
    /// <param name="relationName">not used</param>
    /// <param name="filter">not used</param>
    /// <param name="sorter">not used</param>
    /// <param name="preloadAttributes">not used</param>
    /// <param name="collectionBehavior">not used</param>
    /// <returns>empty collection</returns>
    public override IBrowsableCollection GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
    {
      return new BrowsableCollection(collectionBehavior);
    }

    /// <summary>
    /// Called when [create].
    /// </summary>
    /// <param name="customInitializer">The custom initializer.</param>
    protected override void OnCreate(object customInitializer)
    {
      base.OnCreate(customInitializer);

			var onlineObject = customInitializer as OmspBlock;

      // This initialization is used by StructureInfo and in the compare dialog.
      // All information is given by an offline source.
			if (onlineObject == null)
			{
				var coreObject = customInitializer as Automation.ObjectFrame.ICoreObject;
				if (coreObject != null)
				{
					InitFromOfflineCoreObject(CoreObject, coreObject, false);
				}
				OnlineObjectData.OwnCompareState = DomainModel.OnlineCompareState.Unknown;
				return;
			}

			GeneralBlockSourceData.OnlySymbolicAccess = false;
			using (TimeStamps.LockoutChanges())
			{
				Language = onlineObject.Language;
				int result = 0;
				byte[] identES = onlineObject.IdentES;
				bool identESContainsTimeStamps = false;
				if (identES != null && identES.Length > 0)
				{
					result = ApplyIdentESData(onlineObject, out identESContainsTimeStamps);
					if (result < 0)
					{
						var coreAttributes = CoreAttributes;
						coreAttributes.Name = onlineObject.Name;
						GeneralBlockSourceData.Number = onlineObject.Number;
						var type = onlineObject.Type;
						GeneralBlockSourceData.BlockType = type.ToBlockType();
						coreAttributes.Subtype = type.ToString();
						if (CoreObject.IsTypeOf(Model.Blocks.OnlineTechnologicalDataBlockData.FullName))
						{
							GeneralDatablockSourceData.Technology = Model.Blocks.DataBlockTechnology.TECHNOLOGICAL;
						}

						//Return an feedback message for the invalid version
						OnlineUtilities.LogInvalidVersionWarning(GetDefaultFeedbackContext(), Name, null);
					}
				}

				// Plus data is applied only when IdentES was absent or applied cleanly; a negative
				// result keeps just the header data.
				if (result == 0)
				{
					ApplyOmsPlusData(onlineObject, !identESContainsTimeStamps);
				}

				LoadObject.LoadType = "PLUSBLOCK";
				GeneralBlockSourceData.CreationId = DateTimeExtensions.EnhancedUtcNow.Ticks;
			}
		}

    /// <summary>
    /// Initializes the attributes of the object
    /// </summary>
    /// <param name="onlineCoreObject">Core object that holds the online object data.</param>
    /// <param name="offlineCoreObject">Core object that holds the initialization data.</param>
    /// <param name="roundToOnlineTimestampAccuracy">Whether the timestamps are rounded to milliseconds.</param>
    internal override void InitFromOfflineCoreObject(ICoreObject onlineCoreObject, ICoreObject offlineCoreObject, bool roundToOnlineTimestampAccuracy)
    {
      base.InitFromOfflineCoreObject(onlineCoreObject, offlineCoreObject, roundToOnlineTimestampAccuracy);

			CoreAttributes.Name = offlineCoreObject.GetName();
			var offlineTimeStampData = offlineCoreObject.GetAttributeSet<Model.Structures.ITimestampData>();
			Model.Structures.ITimestampData onlineTimeStampData = onlineCoreObject.GetAttributeSet<Model.Structures.ITimestampData>();
			onlineTimeStampData.InterfaceModified = roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(offlineTimeStampData.InterfaceModified) : offlineTimeStampData.InterfaceModified;
			onlineTimeStampData.ParameterModified = roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(offlineTimeStampData.ParameterModified) : offlineTimeStampData.ParameterModified;
			onlineTimeStampData.StructureModified = roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(offlineTimeStampData.StructureModified) : offlineTimeStampData.StructureModified;
			onlineTimeStampData.OffsetRelevantModified = roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(offlineTimeStampData.OffsetRelevantModified) : offlineTimeStampData.OffsetRelevantModified;

			var offlineBlockSourceData = offlineCoreObject.GetAttributeSet<Model.Blocks.IGeneralBlockSourceData>();
			onlineCoreObject.GetAttributeSet<Model.Blocks.IGeneralBlockSourceData>().OnlySymbolicAccess = offlineBlockSourceData.OnlySymbolicAccess;
    }

		#region ApplyIdentESData

		/// <summary>
		/// Applies the ident ES data.
		/// </summary>
		/// <param name="omspBlockWrapper">The oms block wrapper.</param>
		/// <param name="identESContainsTimeStamps">The identESContainsTimeStamps.</param>
		/// <returns>0 when sucessfully applied otherwise a negative value</returns>
		private int ApplyIdentESData(OmspBlock omspBlockWrapper, out bool identESContainsTimeStamps)
		{
			identESContainsTimeStamps = false;

			var descID = new IFRManagerOnline(BlockWorkingContext);
			var omsIdentESData = descID.UncompressByteArray(DictTypes.DICT_DescriptionIdentES, omspBlockWrapper.IdentES);

			// One byte or less is treated as an invalid version, and InvalidOnlineVersion stays
			// set until a later good read.
			if (omsIdentESData == null || omsIdentESData.Length <= 1)
			{
				SetExpandoBlockAttribute("InvalidOnlineVersion", true);
				return -1;
			}

			RemoveExpandoBlockAttribute("InvalidOnlineVersion");

			// All Block Owning Objects (declarations, flowcharts, compile units) are recreated from the metadata transmitted from AS
			var allobjectsTypeInfo = CoreObject.Context.Meta.GetObjectType(Model.DataBags.StandardCodeBlockDataBagData.TypeId);
			using (var codeBags = CoreObject.GetLinkedObjects(Model.Blocks.DataBlockData.Children, allobjectsTypeInfo, GetLinkedObjectsFlags.GetTRefs))
			{
				CoreObject.Context.DeleteObjects(codeBags.ToArray());
			}

			var identESInformationDict = new Automation.Basics.Collections.Generic.PEDictionary<Type, Automation.Basics.Collections.Generic.PEDictionary<string, object>>();
			string blockPath, blockName;
			OmsPlusBlockUtilities.GetIdentESFromBuffer(omsIdentESData, identESInformationDict, out blockName, out blockPath, out var initializers);

			// This can happen for unsorted offline blocks.
			if (identESInformationDict.Count == 0)
			{
				throw new BlockLogicException("blocks online data after update are corrupted");
			}

			// Type (FB, DB, ...) init is done in UpdateInstance.
			var mddDownload = PLC.MDD.DownloadAttributes;

			if (mddDownload.TypeInfoBLOB && omspBlockWrapper.TypeInfo != null && omspBlockWrapper.TypeInfo.Length > 0)
			{
				var compilerDescriptionService = this.GetCommonService<ICompilerDescriptionService>(BlockWorkingContext);
				string browsableType;
				BlockHandling.DOLExternal.DataBlockTechnology technologyFromTypeInfo;
				if (omspBlockWrapper.GetBrowsableType(compilerDescriptionService, out browsableType, out technologyFromTypeInfo))
				{
					CoreAttributes.Subtype = browsableType;
					GeneralDatablockSourceData.Technology = technologyFromTypeInfo.ToModelTechnology();
				}
			}

			// When IdentES carries its own timestamps, ApplyOmsPlusData must not overwrite them
			// with the block header times.
			identESContainsTimeStamps = identESInformationDict.RemapTimestamps();

			InitializationData.ApplyInitializerData(CoreObject, identESInformationDict);

			// Type specific initialization.
			m_DatablockTypeStructure = new DatablockTypeStructure()
			{
				Type = GeneralDatablockSourceData.Type.ToBlockHandlingDatablockType(),
				OfType = new BlockId(GeneralDatablockSourceData.OfType.ToBlockClass(), GeneralDatablockSourceData.OfNumber, string.Empty),
			};

			var sourceBlockRelationType = m_DatablockTypeStructure.Type.GetSourceRelationId(false);
			if (sourceBlockRelationType != RelationId.InvalidId)
			{
				var objectIsGeneratedFrom = CoreObject.GetLinkedObject(sourceBlockRelationType);
				var offlineBlock = PLC.Lookup.FindBlocksByAddress(m_DatablockTypeStructure.OfType.BlockClass, GeneralDatablockSourceData.OfNumber);

				// The link is made only when exactly one, non-deleted offline block has the
				// referenced address; zero or several matches leave links untouched.
				if (offlineBlock.Count == 1 && offlineBlock[0] != null && !offlineBlock[0].CoreObject.IsDeleted)
				{
					if (objectIsGeneratedFrom != null && objectIsGeneratedFrom != offlineBlock[0].CoreObject)
					{
						CoreObject.RemoveLink(sourceBlockRelationType, objectIsGeneratedFrom);
						objectIsGeneratedFrom = null; // do a new link after the object has been find
					}

					if (objectIsGeneratedFrom == null)
					{
						CoreObject.AddLink(sourceBlockRelationType, offlineBlock[0].CoreObject);
					}
				}
			}

			BlockBase.InitializeObjectFromInitializer(CoreObject, initializers);
			return 0;
		}
		#endregion

		/// <summary>
		/// Applies plus specific data from oms block into core object.
		/// </summary>
		/// <param name="omspBlockWrapper">The omsp block data.</param>
		/// <param name="useOmspTimeStampData"></param>
		private void ApplyOmsPlusData(OmspBlock omspBlockWrapper, bool useOmspTimeStampData)
		{
			var coreAttributes = CoreAttributes;
			var blockType = omspBlockWrapper.Type;

			coreAttributes.Name = omspBlockWrapper.Name;

			// Type
			var mddDownload = (IMDDPlusServiceDownload)PLC.MDD.DownloadAttributes;

			string compatibilityVersion = null;
			if (mddDownload.TypeInfoBLOB && omspBlockWrapper.TypeInfo != null && omspBlockWrapper.TypeInfo.Length > 0)
			{
				var compilerDescriptionService = this.GetCommonService<ICompilerDescriptionService>(BlockWorkingContext);
				string browsableType;
				BlockHandling.DOLExternal.DataBlockTechnology technologyFromTypeInfo;
				if (omspBlockWrapper.GetBrowsableType(compilerDescriptionService, out browsableType, out technologyFromTypeInfo))
				{
					// UI is provided the browsable type - somewhere date is the alarm types are differ from the browsable types used by online access
					if (blockType == Lang.Types.DOLExternal.TypeSystem.BlockClass.SDB)
					{
						GeneralDatablockSourceData.Technology = technologyFromTypeInfo.ToModelTechnology();
					}
					coreAttributes.Subtype = browsableType;
				}
				omspBlockWrapper.GetCompatibilityVersionFromTypeInfo(out compatibilityVersion);
			}

			if (compatibilityVersion.IsNullOrEmpty())
			{
				// this case should not happen. it will, if there is no TypeInfoBLOB - which we do not expect! (anymore)
				compatibilityVersion = ProjectVersionUtil.ToVersionString(PLC.CompatibilityVersion);
			}
			SetExpandoBlockAttribute("CompatibilityVersion", compatibilityVersion);

			// CPU data block
			if (omspBlockWrapper.Language == OamBlockLanguage.OAM_LANG_37_CPU_DB.ToBlockHandlingLanguage())
			{
				coreAttributes.Subtype = "DB.CPU";
				SetExpandoBlockAttribute("InvalidOnlineVersion", false);
				GeneralDatablockSourceData.Type = Model.Blocks.DatablockType.CPU;
				GeneralBlockSourceData.AutoNumber = false;
				SetExpandoBlockAttribute("TargetFamily", PLC.PlcScope.ToString());
			}

			m_InitialChanged = omspBlockWrapper.InitialValuesChanged;

			if (String.IsNullOrEmpty(coreAttributes.Subtype)) // this should actually never happen
			{
				coreAttributes.Subtype = blockType.ToString();
			}

			// Language
			var programmingLanguage = omspBlockWrapper.Language;
			if (programmingLanguage != BlockHandling.DOLExternal.ProgrammingLanguage.NONE)
			{
				GeneralBlockSourceData.BlockLanguage = programmingLanguage.ToModelLanguage();
			}

			if (GeneralBlockSourceData.BlockLanguage == Model.Blocks.ProgrammingLanguage.DontCare)
			{
				GeneralBlockSourceData.BlockLanguage = Model.Blocks.ProgrammingLanguage.DATA_BLOCK;
			}

			GeneralBlockSourceData.BlockType = blockType.ToBlockType();
			GeneralBlockSourceData.Number = omspBlockWrapper.Number;
			GeneralBlockSourceData.TargetGroup = Model.Blocks.TargetGroup.S7;

			// Namespace
			if (omspBlockWrapper.HasNamespace)
			{
				string entityName, namespaceName;
				Lang.Platform.DOLInternal.Namespaces.NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(omspBlockWrapper.Name, out entityName, out namespaceName);
				var namespaceEntity = GetService(typeof(Lang.Platform.DOLExternal.Namespaces.INamespaceEntity)) as Lang.Platform.DOLExternal.Namespaces.INamespaceEntity;
				if (namespaceEntity == null)
				{
					// should never happen because this case should only hit if we find an object with namespace attributes
				}
				else
				{
					namespaceEntity.SetFullyQualifiedName(entityName, namespaceName);
				}
			}

			var timestamps = TimestampData;
			timestamps.CodeModified = omspBlockWrapper.CodeModified;
			SetExpandoBlockAttribute("CompileTime", timestamps.CodeModified);

			var identESVersionInfo = SetESVersion(omspBlockWrapper);

			// Protection
			var knowHowProtectedMode = (Automation.ObjectFrame.ProtectionMode)(short)omspBlockWrapper.KnowHowProtectedMode;
			// A protected block whose first ES version byte is 0 is treated as protected without a
			// password.
			if (knowHowProtectedMode != Automation.ObjectFrame.ProtectionMode.NoKnowHowProtection && identESVersionInfo[0] == 0)
			{
				knowHowProtectedMode = Automation.ObjectFrame.ProtectionMode.ProtectedWithoutPassword;
			}
			SetProtection(knowHowProtectedMode, omspBlockWrapper.KnowHowProtectedPassword);

			// Logical address
			var entityInfo = omspBlockWrapper.PlcEntityInfo;
			if (entityInfo != null)
			{
				foreach (var writer in entityInfo.GetEntityProvider<ICoreObject>())
				{
					writer.WriteDestinationData(entityInfo, CoreObject);
				}
			}

			if (useOmspTimeStampData)
			{
				timestamps.InterfaceModified = omspBlockWrapper.InterfaceModified;
				timestamps.OffsetRelevantModified = timestamps.InterfaceModified;
				timestamps.StructureModified = omspBlockWrapper.StructureModified;
				// A CPU DB uses the code timestamp as its load-relevant time; all other blocks use
				// the last-modified time.
				timestamps.LoadRelevantModified = omspBlockWrapper.Language == OamBlockLanguage.OAM_LANG_37_CPU_DB.ToBlockHandlingLanguage() ? omspBlockWrapper.CodeModified : omspBlockWrapper.LastModified;
				timestamps.ParameterModified = omspBlockWrapper.ParameterModified;
				timestamps.Modified = omspBlockWrapper.LastModified;
			}

			SetBlockAttribute(BlockAttribute.Retentive, omspBlockWrapper.Retentive);
			ExpandoInformation.SetAttribute(BlockAttribute.UnlinkedStructureFlag.AsString(), omspBlockWrapper.UnLinked);
			SetBlockAttribute(BlockAttribute.ReadOnly, omspBlockWrapper.IsReadOnly);

			// 09.02.11 Plus only issue when having no InterfaceDescription in OMSP: openAgain freezes
			if (omspBlockWrapper.InterfaceDescription.Length > 0 || programmingLanguage == BlockHandling.DOLExternal.ProgrammingLanguage.CONNECTION)
			{
				var db = (IPlusLoadableDataBlockBinary)GetOrCreateLoadableBinary();
				// Check if DownloadTime has changed
				if (db.DownloadTime != omspBlockWrapper.LastUserModified)
				{
					db.DownloadTime = omspBlockWrapper.LastUserModified;
					GeneralBlockSourceData.CreationId = DateTimeExtensions.EnhancedUtcNow.Ticks;
				}

				db.SetValueInitialData(omspBlockWrapper.RetainBufferInitial, omspBlockWrapper.VolatileBufferInitial, omspBlockWrapper.ClassicBufferInitial);
				db.SetValueActualData(omspBlockWrapper.RetainBufferActual, omspBlockWrapper.VolatileBufferActual, omspBlockWrapper.ClassicBufferActual);

				// Memory sizes
				m_WorkMemoryLength = omspBlockWrapper.WorkMemoryLength;
				m_LoadMemoryLength = omspBlockWrapper.LoadMemoryLength;
				m_PlusLoadableBinary.WorkMemoryRequired = m_WorkMemoryLength;
				m_PlusLoadableBinary.LoadMemoryRequired = m_LoadMemoryLength;
			}

			// regeneration ifr's/data
			m_BodyDescriptionZip = omspBlockWrapper.BodyDescription;
			m_InterfaceDescriptionZip = omspBlockWrapper.InterfaceDescription;
			m_LineCommentsZip = omspBlockWrapper.LineComments;
			m_Comments = omspBlockWrapper.Comment;
			// Titles and comments are applied to the header now as well as during regeneration, so
			// they show before a full regenerate.
			GetTitleOrComment(m_Comments, false);
			m_Titles = omspBlockWrapper.Title;
			GetTitleOrComment(m_Titles, true);
			m_XrefInfoZip = omspBlockWrapper.XrefInfo;

			// Compile and load indicators.
			GeneralBlockSourceData.CompileArtifacts = m_InterfaceDescriptionZip == null || m_InterfaceDescriptionZip.Length == 0
																? Model.Blocks.CompileNeededFor.Code
																: (Model.Blocks.CompileNeededFor.Block);
			if (programmingLanguage == BlockHandling.DOLExternal.ProgrammingLanguage.CONNECTION)
			{
				Lang.Make.MakeUtilities.ForceMakeLevel(CoreObject, Model.Structures.MakeLevel.KnowHow);
			}

			if (omspBlockWrapper.InitialValuesChanged)
			{
				SetExpandoBlockAttribute("InitialValuesChanged", true);
			}

			ObjectState.Invalidate();
		}

	}
}
