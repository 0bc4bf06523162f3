/*
 * Keeps the engineering-side picture of a block read from a controller. The picture is built from
 * an OmspBlock, either when the object is created or later through UpdateInstance. Both paths
 * apply the IdentES data when it is present, then the Omsp data: name, number, version,
 * timestamps, titles, comments and library links. ApplyOmspData stores the compressed interface
 * description, line comments and cross-reference buffers. Internal_Regenerate later decompresses
 * them to rebuild the block interface and cross-references, so an update must come before
 * Regenerate. CanOpen drives the whole sequence: connect, read, update and regenerate, then
 * disconnect.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SimulationMode;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.BlockLibrary;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.Script;
using Siemens.Welrator.Lang.Blocks.DOL.Online.Plus;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.ControllerTarget;
using Siemens.Welrator.Lang.Documents.DOLExternal.DataBags;
using Siemens.Welrator.Lang.Documents.DOLExternal.Unit;
using Siemens.Welrator.Lang.Blocks.DOL.Load;
using Siemens.Welrator.Lang.Blocks.DOLExternal.Load;
using Siemens.Welrator.Lang.Block.DOLExternal;
using Siemens.Welrator.Lang.Documents.DOLInternal.DataBags;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.JsonSerializer;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.BlockProvider;
using Siemens.Welrator.Lang.BlockLogic.DOL.Language;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.OpennessExtension;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.WorkflowTransaction;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.OOC;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.OpennessExtension;
using Siemens.Welrator.Lang.BlockLogic.DOLInternal.Unit;
using Siemens.Welrator.Lang.BlockLogic.Internal.XrefSys;
using Siemens.Welrator.Lang.BlockLogic.Legacy;
using Siemens.Welrator.Lang.BlockLogic.Legacy.Load;
using Siemens.Welrator.Lang.BlockLogic.OperandMirror;
using Siemens.Welrator.Lang.BlockProviderMetaData.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.Internal;
using Siemens.Welrator.Lang.DataBags.DOLInternal;
using Siemens.Welrator.Lang.DataMappingFramework.DOLExternal;
using Siemens.Welrator.Lang.DataValueAccess.DOLExternal;
using Siemens.Welrator.Lang.DataValueAccess.DOLExternal.Setup;
using Siemens.Welrator.Lang.Diagnostics.DOLExternal.CallInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Document;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IFR;
using Siemens.Welrator.Lang.IFREncoding.DOLExternal;
using Siemens.Welrator.Lang.IFREncoding.DOLInternal;
using Siemens.Welrator.Lang.IFREncoding.DOLInternal.Decoding;
using Siemens.Welrator.Lang.ILP.DOLExternal;
using Siemens.Welrator.Lang.Import.DOLExternal.BlockImport;
using Siemens.Welrator.Lang.Installation.DOLExternal.RecordPools;
using Siemens.Welrator.Lang.LibraryTypeInformation.DOLInternal;
using Siemens.Welrator.Lang.Load.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Locators.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.DataBags;
using Siemens.Welrator.Lang.Model.Hardware;
using Siemens.Welrator.Lang.Model.PlcLanguageSources;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Model.StuDeclarations;
using Siemens.Welrator.Lang.Model.Targets;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Online.DOLInternal;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.RecordHandling.DOLInternal;
using Siemens.Welrator.Lang.Scheduler.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Language;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.SimulationMode;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.IdentManager.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus
{
	internal sealed class OnlinePlusUserDatatype : UserDatatypeBase, IOnlineBlock, IExpandoAttributeAccess, IOnlinePlusBlockInternal, IPropertyContainerExtender, IPropertyContainerForwarder
	{
		/// <summary>
		/// Compressed interface description copied from the OmspBlock by ApplyOmspData; it is
		/// decompressed only when InterfaceDescription is read during regeneration.
		/// </summary>
		private byte[] m_InterfaceDescriptionZip;
		/// <summary>
		/// Set by ApplyOmspData; LineComments reads Count without a null check, so this must be
		/// assigned before regeneration.
		/// </summary>
		private List<byte[]> m_LineCommentsZip;

		/// <summary>
		/// Its IsValid decides whether Regenerate does any work, and Set receives
		/// Internal_Regenerate, whose boolean result Set returns; after a successful update an
		/// invalid cache also fires BlockDeleted.
		/// </summary>
		private IOnlinePlusLoadRelevantTimestampCache m_LoadRelevantTimestampCache;

		/// <summary>
		/// Re-entrancy guard: while a rebuild is running, a nested Regenerate call returns true at
		/// once instead of starting a second rebuild.
		/// </summary>
		private bool m_StateRegenerating;

		/// <summary>
		/// Compressed cross-reference buffers from the OmspBlock; a null or empty list makes
		/// RegenerateXrefInfos do nothing.
		/// </summary>
		private List<byte[]> m_XrefInfoZip;

		/// <summary>
		/// Keeps the core-object deletion handler attached at most once, however many BlockDeleted
		/// subscribers are added.
		/// </summary>
		private bool m_RegisteredForObjectDeleted;

		private IFRManagerOnline m_IFRManager;

		/// <summary>
		/// Created on first use and then reused; ApplyIdentESData creates its own instance instead
		/// of using this one.
		/// </summary>
		private IFRManagerOnline IFRManager => m_IFRManager ?? (m_IFRManager = new IFRManagerOnline(base.BlockWorkingContext));

		/// <summary>
		/// Decompresses on every read; nothing is cached.
		/// </summary>
		private byte[] InterfaceDescription => IFRManager.UncompressByteArray(DictTypes.Interface, m_InterfaceDescriptionZip);

		/// <summary>
		/// Only the first line-comment buffer is read. An online block without line comments
		/// yields an empty string.
		/// </summary>
		private string LineComments => m_LineCommentsZip.Count == 0 ? string.Empty : System.Text.Encoding.UTF8.GetString(IFRManager.UncompressByteArray(DictTypes.LinComments, m_LineCommentsZip[0]));

		/// <summary>
		/// Passes a deletion of the underlying core object on to this block's BlockDeleted
		/// subscribers.
		/// </summary>
		private void OnlineObjectDeletedEvent(object sender, CoreObjectEventArgs e)
		{
			FireBlockDeletedEvent();
		}

		public OnlinePlusUserDatatype(ICoreObject coreObject, int serviceCookie)
			: base(coreObject, serviceCookie, isOnlineObject: true)
		{
			// The cache holds a reference to this block, so it can judge the block's own
			// timestamps.
			m_LoadRelevantTimestampCache = new OnlinePlusLoadRelevantTimestampCache(this);
		}

		[SuppressBlockUpgrade]
		bool IOnlineBlock.Regenerate()
		{
			// A nested call made while the rebuild is running reports success without doing any
			// work.
			if (m_StateRegenerating)
			{
				return true;
			}
			// A valid cache means the rebuilt state is still current, so nothing is rebuilt.
			if (m_LoadRelevantTimestampCache.IsValid)
			{
				return true;
			}
			m_StateRegenerating = true;
			bool result;
			try
			{
				result = m_LoadRelevantTimestampCache.Set(Internal_Regenerate);
			}
			finally
			{
				// The flag is reset even if Internal_Regenerate throws, so later calls rebuild.
				m_StateRegenerating = false;
			}
			return result;
		}

		void IOnlineBlock.Reload()
		{
			throw new System.NotImplementedException("The method or operation is not implemented.");
		}

		[SuppressBlockUpgrade]
		int IOnlinePlusBlockInternal.UpdateInstance(OmspBlock omspBlock)
		{
			if (omspBlock == null)
			{
				throw new System.ArgumentNullException("omspBlock");
			}
			return ((IOnlinePlusBlockInternal)this).UpdateInstance(omspBlock, GetDefaultFeedbackContext(), null);
		}

		[SuppressHiddenExceptions]
		int IOnlinePlusBlockInternal.UpdateInstance(OmspBlock omsBlock, IFeedbackContext feedbackContext, IMessageCell parentMessage)
		{
			int result = 0;
			// Reset in the finally block, so write notifications resume even if applying the data
			// throws.
			SuspendWriteNotifications = true;
			try
			{
			// The lock from LockoutChanges covers the whole rewrite, including the LoadType
			// assignment, and the using block releases it on every path.
			using (base.TimeStamps.LockoutChanges())
			{
				byte[] identES = omsBlock.IdentES;
				bool identESContainsTimeStamps = false;
				if (identES != null && identES.Length != 0)
				{
					result = ApplyIdentESData(omsBlock, out identESContainsTimeStamps);
					if (result < 0)
					{
						ICoreAttributes coreAttributes = base.CoreAttributes;
						coreAttributes.Name = omsBlock.Name;
						base.GeneralBlockSourceData.Number = omsBlock.Number;
						BlockClass type = omsBlock.Type;
						coreAttributes.Subtype = type.ToString();
						OnlineUtilities.LogInvalidVersionWarning(feedbackContext, coreAttributes.Name, parentMessage);
					}
				}
				if (result == 0)
				{
					VelvoTroVersionInfo versionInfo = base.PLC.VersionInfo;
					if (versionInfo != null)
					{
						// The explicit cast throws InvalidCastException if the PLC's version info
						// is of another type.
						base.TargetConfigTypeName = ((VelvoTroVersionInfoAllPlcs)versionInfo).ConfigTypeName;
					}
					ApplyOmspData(omsBlock, !identESContainsTimeStamps);
				}
				// Set on every path, including the invalid-version path.
				base.LoadObject.LoadType = "PLUSBLOCK";
			}
			}
			finally
			{
				SuspendWriteNotifications = false;
			}
			// Checked only after a successful update and outside the notification suspension, so
			// subscribers run after notifications are back on.
			if (result == 0 && !m_LoadRelevantTimestampCache.IsValid)
			{
				FireBlockDeletedEvent();
			}
			return result;
		}

		int IOnlinePlusBlockInternal.Read(OamBlockReadFlags oamReadFlags)
		{
			if (!this.IsSupported(false))
			{
				return -1;
			}
			IOnlineBlockService languageService = this.GetLanguageService<IOnlineBlockService>();
			_ = (OmspBlock)languageService?.ReadBlock(base.ControllerTarget, OamBlockType.DataBlock, base.GeneralBlockSourceData.Number, oamReadFlags);
			return 0;
		}

		public override event BlockDeleted BlockDeleted
		{
			add
			{
				base.BlockDeleted += value;
				if (!m_RegisteredForObjectDeleted && (PLC.Environment == TargetEnvironment.S7_1500 || PLC.Environment == TargetEnvironment.S7_1500D))
				{
					ICoreObjectEvents coreObjectEvents = CoreObject as ICoreObjectEvents;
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
				if (m_RegisteredForObjectDeleted)
				{
					m_RegisteredForObjectDeleted = false;
					ICoreObjectEvents coreObjectEvents = CoreObject as ICoreObjectEvents;
					if (coreObjectEvents != null)
					{
						coreObjectEvents.ObjectDeletedEvent -= OnlineObjectDeletedEvent;
					}
				}
			}
		}

		public override IMessageCell CanOpen(bool readOnly)
		{
			if (!this.IsSupported(out var errorMessage, true))
			{
				return errorMessage;
			}
			if (!(BlockWorkingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService") is IOnlineBlockService onlineService))
			{
				// Missing the online block service is treated as fatal and thrown rather than
				// reported as a message.
				throw new BlockLogicException("Fatal: Could not load ONLINE block service");
			}
			// Uses the block's own feedback context if it has one, otherwise the feedback
			// service's default context.
			IFeedbackContext feedbackContext = FeedbackContext ?? this.GetCommonService<IFeedbackService>(base.BlockWorkingContext).DefaultContext;
			NeededProtectionLevel neededProtectionLevel = NeededProtectionLevel.ReadAccess;
			if (!readOnly)
			{
				neededProtectionLevel = NeededProtectionLevel.WriteAccess;
			}
			ConnectResult connectResult = onlineService.Connect(ControllerTarget, neededProtectionLevel, askUserForPassword: true);
			if (!connectResult.IsSuccess)
			{
				// The connection's own message is preferred; a generic logged message is used only
				// when the connection supplies none.
				errorMessage = connectResult.Message ?? feedbackContext.Log("140", "16662");
				return errorMessage;
			}
			try
			{
			// The block is read by its number as a data block, with no extra read flags.
			OmspBlock onlineObject = (OmspBlock)onlineService.ReadBlock(ControllerTarget, OamBlockType.DataBlock, Number, OamBlockReadFlags.None);
			if (onlineObject == null)
			{
				errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_BLOCK_MISSING");
			}
			else
			{
				(BlockWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke") as IOnlineCommandInvoke).Invoke(delegate
				{
					// Captures the last message before the update. If UpdateInstance fails and the
					// last message is still the same reference, or there is none, the update
					// logged nothing new and a generic failure is logged. Otherwise the newer
					// message is returned.
					errorMessage = feedbackContext.LastMessage;
					if (((IOnlinePlusBlockInternal)this).UpdateInstance(onlineObject) == 0)
					{
						errorMessage = null;
						// Short-circuit: Regenerate runs only when the PLC and block compatibility
						// versions are equal; a mismatch alone reports failure.
						if (!PLC.CompatibilityVersion.Equals(CompatibilityVersion) || !((IOnlineBlock)this).Regenerate())
						{
							errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_REGENERATE_BLOCK_FAILED", DisplayStrategy.RichText, new MessageCellParameters(null, Name));
						}
					}
					else if (feedbackContext.LastMessage == null || errorMessage == feedbackContext.LastMessage)
					{
						errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_REGENERATE_BLOCK_FAILED", DisplayStrategy.RichText, new MessageCellParameters(null, Name));
					}
					else
					{
						errorMessage = feedbackContext.LastMessage;
					}
				});
			}
			}
			finally
			{
				// The disconnect runs on every path after a successful connect, whether the block was
				// missing, the update failed or an exception was thrown.
				onlineService.Disconnect(ControllerTarget);
			}
			return errorMessage;
		}

		protected override OpenModeProviderBase CreateOpenModeProvider()
		{
			IIdentConsistencyManager identConsistencyManager = base.BlockWorkingContext.DlcManager.LoadByDlcId<IIdentConsistencyManager>(DlcIds.Iecpl.Frame.IdentConsistencyManager);
			return new OnlineUserDatatypeOpenModeProvider(this, identConsistencyManager);
		}

		[SuppressBlockUpgrade]
		public override string LibraryTypeDisplayVersion => LibraryTypeHelper.GetDisplayVersionOfLinkedLibraryTypeFromExpando(CoreObject);

		[SuppressBlockUpgrade]
		public override CoreLibObjectState LibraryTypeState => LibraryTypeHelper.GetStateOfLinkedLibraryTypeFromExpando(CoreObject);

		private void GetTitleOrComment(Dictionary<int, string> values, bool isTitle)
		{
			if (values.Count == 0)
			{
				return;
			}
			BlockHeader header = Header;
			foreach (KeyValuePair<int, string> value in values)
			{
				string value2 = value.Value;
				int key = value.Key;
				if (key == 0)
				{
					if (isTitle)
					{
						header.SetTitle(value2);
					}
					else
					{
						header.SetComment(value2);
					}
					continue;
				}
				CultureInfo cultureInfo = new CultureInfo(key);
				if (CommentUtilities.AddCulture(CoreObject.Context, cultureInfo) == null)
				{
					continue;
				}
				if (isTitle)
				{
					header.SetTitle(value2, cultureInfo);
				}
				else
				{
					header.SetComment(value2, cultureInfo);
				}
			}
		}

		private bool Internal_Regenerate()
		{
			CoreObject.LoadIdentManagerFactory().ResetIdentManagerModelInstance(CoreObject, "256E1960-4E24-4683-B45C-42199F207B31");
			using (ICoreObjectCollection coreObjectCollection = CoreObject.GetLinkedObjects(UserTypeData.Children, GetLinkedObjectsFlags.Downstream))
			{
				// Walking from the last index down keeps earlier indices valid if the collection
				// shrinks as objects are deleted. Objects that are already deleted, being deleted
				// or TRef are left alone.
				for (int index = ((System.Collections.ICollection)coreObjectCollection).Count - 1; index >= 0; index--)
				{
					ICoreObject coreObject = coreObjectCollection[index];
					if (!coreObject.IsDeleted && !coreObject.IsDeleting && !coreObject.IsTRef && coreObject.IsTypeOf(UDTTypeSupervisionContainerData.FullName))
					{
						coreObject.Delete();
					}
				}
			}
			bool result = ((IBlockInterfaceOnline)BlockInterface).RegenerateFromIFR(InterfaceDescription, LineComments);
			RegenerateXrefInfos();
			OnlineUpgradeService.RunDeferredUpgrade(this);
			return result;
		}

		private void RegenerateXrefInfos()
		{
			if (m_XrefInfoZip != null && m_XrefInfoZip.Count > 0)
			{
				IEnumerable<string> sourceCodes = from xrefInfo in m_XrefInfoZip.Select((byte[] xrefInfoZip) => IFRManager.UncompressByteArray(DictTypes.IECFBS, xrefInfoZip))
					where xrefInfo != null && xrefInfo.Length > 0
					select System.Text.Encoding.UTF8.GetString(xrefInfo);
				IfrBlockExtensionDataSupport.Deserialize(this, sourceCodes.ToList(), new List<OperandUpdateInfo>());
			}
		}

		/// <summary>
		/// Fetched from the core object on each access.
		/// </summary>
		private ICoreTypeObjectAttributes CoreTypeObjectAttributes => CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();

		/// <summary>
		/// Extender and forwarder subscribers go to separate backing events, ExtenderObjectChanged
		/// and ForwarderObjectChanged.
		/// </summary>
		event EventHandler IPropertyContainerExtender.ObjectChanged
		{
			add
			{
				ExtenderObjectChanged += value;
			}
			remove
			{
				ExtenderObjectChanged -= value;
			}
		}

		/// <summary>
		/// Lists no property names, yet the indexer still resolves any name through the shared
		/// adapter dictionary.
		/// </summary>
		IList<string> IPropertyContainerExtender.Properties => new List<string>(0);

		IPropertyAdapter IPropertyContainerExtender.this[string name]
		{
			get
			{
				InitializePropertyAdapterDictionaryIfRequired();
				return ((IPropertyContainer)PropertyAdapterDictionary)[name];
			}
		}

		event EventHandler IPropertyContainerForwarder.ObjectChanged
		{
			add
			{
				ForwarderObjectChanged += value;
			}
			remove
			{
				ForwarderObjectChanged -= value;
			}
		}

		IList<string> IPropertyContainerForwarder.Properties => new List<string>(0);

		IPropertyAdapter IPropertyContainerForwarder.this[string name]
		{
			get
			{
				InitializePropertyAdapterDictionaryIfRequired();
				return ((IPropertyContainer)PropertyAdapterDictionary)[name];
			}
		}

		protected override void OnCreate(object customInitializer)
		{
			base.OnCreate(customInitializer);
			OmspBlock omspBlock = customInitializer as OmspBlock;
			if (omspBlock == null)
			{
				CoreObject.GetAttributeSet<IOnlineObjectData>().OwnCompareState = default(OnlineCompareState);
				return;
			}
			base.GeneralBlockSourceData.OnlySymbolicAccess = true;
			int result = 0;
			byte[] identES = omspBlock.IdentES;
			bool identESContainsTimeStamps = false;
			if (identES != null && identES.Length != 0)
			{
				result = ApplyIdentESData(omspBlock, out identESContainsTimeStamps);
				if (result < 0)
				{
					ICoreAttributes coreAttributes = base.CoreAttributes;
					coreAttributes.Name = omspBlock.Name;
					base.GeneralBlockSourceData.Number = omspBlock.Number;
					coreAttributes.Subtype = InternalUtilities.AsString(omspBlock.Type);
					OnlineUtilities.LogInvalidVersionWarning(GetDefaultFeedbackContext(), coreAttributes.Name, null);
				}
			}
			if (result == 0)
			{
				ApplyOmspData(omspBlock, !identESContainsTimeStamps);
			}
			base.LoadObject.LoadType = "PLUSBLOCK";
		}

		private void ApplyOmspLibraryData(OmspBlock omspBlock)
		{
			if (omspBlock.DerivedFromUserLibrary)
			{
				UnlinkOnlineSystemLibBlock();
				LinkOnlineUserLibBlock(omspBlock);
				return;
			}
			if (omspBlock.DerivedFromSystemLibrary)
			{
				UnlinkOnlineUserLibBlock();
				LinkOnlineSystemLibBlock(omspBlock);
				return;
			}
			UnlinkOnlineUserLibBlock();
			UnlinkOnlineSystemLibBlock();
		}

		private void UnlinkOnlineSystemLibBlock()
		{
			// On card-reader slot targets the IsDerivedFrom links are kept.
			if (ControllerTarget.IsTypeOf(typeof(CardReaderSlotData)))
			{
				return;
			}
			CoreObject.RemoveLinks(UserTypeData.IsDerivedFrom);
		}

		private void LinkOnlineSystemLibBlock(OmspBlock omspBlockWrapper)
		{
			ICoreTypeObjectAttributes typeObjectAttributes = CoreTypeObjectAttributes;
			if ((typeObjectAttributes.TypeObjectId != Guid.Empty && typeObjectAttributes.VersionId != Guid.Empty) || omspBlockWrapper.DerivedFromSystemLibrary)
			{
				if (CoreExtensions.GetLinkCount(CoreObject, UserTypeData.IsDerivedFrom) == 0)
				{
					ICoreObject folder = PLC.GetFolder(SplFolder.SystemBlocks, null);
					CreateParams createParams = new CreateParams { MakeUnique = false };
					ICoreObject instructionProxy = IECPLInstructionProxyData.CreateInstance(CoreObject.Context, folder, createParams);
					CoreObject.AddLink(UserTypeData.IsDerivedFrom, instructionProxy);
				}
			}
		}

		private void UnlinkOnlineUserLibBlock()
		{
			CoreObject.RemoveLinks(Siemens.Automation.ObjectFrame.CoreObject.IsInstanceOf);
		}

		private void LinkOnlineUserLibBlock(OmspBlock omspBlock)
		{
			if (!omspBlock.DerivedFromUserLibrary)
			{
				throw new ArgumentException("The given omspBlock does not represent a user lib block");
			}
			if (CoreObject.GetLinkedObject(Siemens.Automation.ObjectFrame.CoreObject.IsInstanceOf) != null)
			{
				return;
			}
			IObjectTypeInfo objectType = CoreObject.Context.Meta.GetObjectType(OnlineUserTypeData.FullName);
			ICoreObject textualReference = CoreObject.Context.CreateTextualReference(Guid.NewGuid().ToString(), CoreObject.GetParent(), objectType, omspBlock.Type.ToString());
			CoreObject.AddLink(Siemens.Automation.ObjectFrame.CoreObject.IsInstanceOf, textualReference);
		}

		private void InitializePropertyAdapterDictionaryIfRequired()
		{
			if (PropertyAdapterDictionary == null)
			{
				IPropertyAdapterDictionary adapterDictionary = GetPropertyAdapterDictionary();
				IPropertyAdapter compareStateAdapter = new PropertyAdapterOnlineCompareState(this, "OwnCompareState", typeof(OnlineCompareState), true);
				((IPropertyAdapterExtend)compareStateAdapter).AccessPrefix = typeof(IOnlineObjectData).FullName;
				adapterDictionary.AddAdapter("OwnCompareState", compareStateAdapter);
			}
		}

		private int ApplyIdentESData(OmspBlock omspBlockWrapper, out bool identESContainsTimeStamps)
		{
			identESContainsTimeStamps = false;
			byte[] identES = new IFRManagerOnline(base.BlockWorkingContext).UncompressByteArray(DictTypes.IdentES, omspBlockWrapper.IdentES);
			if (identES == null || identES.Length <= 1)
			{
				SetExpandoBlockAttribute("InvalidOnlineVersion", true);
				return -1;
			}
			RemoveExpandoBlockAttribute("InvalidOnlineVersion");
			IObjectTypeInfo dataBagType = CoreObject.Context.Meta.GetObjectType(StandardCodeBlockDataBagData.TypeId);
			using (ICoreObjectCollection dataBags = CoreObject.GetLinkedObjects(UserTypeData.Children, dataBagType, GetLinkedObjectsFlags.Downstream))
			{
				CoreObject.Context.DeleteObjects(dataBags.ToArray());
			}
			PEDictionary<Type, PEDictionary<string, object>> initializerData = new PEDictionary<Type, PEDictionary<string, object>>();
			OmsPlusBlockUtilities.GetIdentESFromBuffer(identES, initializerData, out string _, out string _, out IEnumerable<ICustomObjectInitializer> customInitializers);
			if (initializerData.Count == 0)
			{
				throw new BlockLogicException("blocks online data after update are corrupted");
			}
			identESContainsTimeStamps = BlockUtil.RemapTimestamps(initializerData);
			InitializationData.ApplyInitializerData(CoreObject, initializerData);
			InitializeObjectFromInitializer(CoreObject, customInitializers);
			return 0;
		}

		private void ApplyOmspData(OmspBlock omspBlockWrapper, bool useOmspTimeStampData)
		{
			ICoreAttributes coreAttributes = base.CoreAttributes;
			coreAttributes.Name = omspBlockWrapper.Name;
			coreAttributes.Subtype = BlockClass.UDT.ToString();
			base.GeneralBlockSourceData.Number = omspBlockWrapper.Number;
			SetBlockVersion(omspBlockWrapper);
			VelvoTroEntityInfo plcEntityInfo = omspBlockWrapper.PlcEntityInfo;
			if (plcEntityInfo != null)
			{
				foreach (VelvoTroEntityProvider<ICoreObject> entityProvider in plcEntityInfo.GetEntityProvider<ICoreObject>())
				{
					entityProvider.WriteDestinationData(plcEntityInfo, CoreObject);
				}
			}
			ITimestampData timestampData = TimestampData;
			if (useOmspTimeStampData)
			{
				// LastModified drives the code, parameter, load-relevant and general timestamps;
				// InterfaceModified drives the interface, offset and structure timestamps.
				timestampData.CodeModified = omspBlockWrapper.LastModified;
				timestampData.ParameterModified = omspBlockWrapper.LastModified;
				timestampData.LoadRelevantModified = omspBlockWrapper.LastModified;
				timestampData.Modified = timestampData.CodeModified;
				timestampData.InterfaceModified = omspBlockWrapper.InterfaceModified;
				timestampData.OffsetRelevantModified = omspBlockWrapper.InterfaceModified;
				timestampData.StructureModified = omspBlockWrapper.InterfaceModified;
			}
			if (omspBlockWrapper.DerivedFromSystemLibrary)
			{
				// System-library blocks are made protected; nothing here removes an existing
				// protection.
				SetProtection(ProtectionMode.Protected, null);
			}
			// These buffers are only stored here; Internal_Regenerate decompresses and applies
			// them later.
			m_InterfaceDescriptionZip = omspBlockWrapper.InterfaceDescription;
			m_LineCommentsZip = omspBlockWrapper.LineComments;
			Dictionary<int, string> comments = omspBlockWrapper.Comment;
			// Comments are applied before titles; each entry is handled by culture as
			// GetTitleOrComment describes.
			GetTitleOrComment(comments, false);
			Dictionary<int, string> titles = omspBlockWrapper.Title;
			GetTitleOrComment(titles, true);
			m_XrefInfoZip = omspBlockWrapper.XrefInfo;
			if (base.TimeStamps.LastDownload != omspBlockWrapper.LastUserModified)
			{
				base.TimeStamps.LastDownload = omspBlockWrapper.LastUserModified;
				base.GeneralBlockSourceData.CreationId = DateTimeExtensions.EnhancedUtcNow.Ticks;
			}
			ApplyOmspLibraryData(omspBlockWrapper);
			ObjectState.Invalidate();
		}

		private void SetBlockVersion(OmspBlock omspBlockWrapper)
		{
			string compatibilityVersion = null;
			if (omspBlockWrapper.TypeInfo != null && omspBlockWrapper.TypeInfo.Length != 0)
			{
				OmsPlusBlockUtilitiesLoad.GetCompatibilityVersionFromTypeInfo(omspBlockWrapper, out compatibilityVersion);
			}
			if (compatibilityVersion.IsNullOrEmpty())
			{
				compatibilityVersion = ProjectVersionUtil.ToVersionString(PLC.CompatibilityVersion);
			}
			SetExpandoBlockAttribute("CompatibilityVersion", compatibilityVersion);
			long majorVersion = new System.Version(compatibilityVersion).Major;
			SetExpandoBlockAttribute("ESFunctionalityLevel", majorVersion);
			SetExpandoBlockAttribute("ESLanguageLevel", majorVersion);
		}
	}
}
