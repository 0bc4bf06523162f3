/*
 * Keeps one target info container per controller target, found from any core object and created
 * lazily on first lookup. UpdateTargetInfoCache handles MDD version update events: it refreshes
 * the target's container first, then runs an MDD service update, a PLC exchange or a PLC exchange
 * undo/redo, depending on the event. Exchange and undo/redo notify the registered IChangeDevice
 * DLCs, filtered by PlcScope keywords. In scopes whose name begins with "CardReader", Attach
 * subscribes to drive-plug events, and each plug re-runs the init path. Detach ends that
 * subscription and disposes the cached containers.
 */
using System;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.SwTarget.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// The ICommandTarget members all return fixed values: IsResponsible is false, Execute returns
	/// Ok, the macro and descriptions are null, and UpdateCommandUI returns true.
	/// </summary>
	[DlcServiceId("Siemens.Welrator.PlcLanguages.BlockLogic.TargetInfoCache")]
	internal class TargetInfoCacheDlc : DlcBase, ITargetInfoCacheInternal, ICommandTarget
	{
		//####################################################################################################
		//# DlcBase override implementation                                                                  #
		//####################################################################################################

		protected override void Attach()
		{
		    // The check is a case-sensitive, invariant-culture prefix match; a null or empty scope
		    // subscribes to nothing and leaves m_CardReaderService null.
		    var scope = this.WorkingContext.Scope;
		    if (!string.IsNullOrEmpty(scope) && scope.StartsWith("CardReader", StringComparison.InvariantCulture))
			{
			    m_CardReaderService = WorkingContext.LoadDlc<ICardReaderService>("Siemens.Automation.DomainServices.CardReaderService");
				m_CardReaderService.CardReaderDrivePlugged += CardReaderDrivePlugged;
			}
		}

		protected override void Detach()
		{
			// A null cache means Detach has already run, so a repeated call returns before
			// unsubscribing or disposing anything a second time.
			if(m_Cache == null)
			{
				return;
			}

			if(m_CardReaderService != null)
			{
				m_CardReaderService.CardReaderDrivePlugged -= CardReaderDrivePlugged;
				m_CardReaderService = null;
			}

			// The field is cleared before the containers are disposed, so any lookup made during
			// disposal gets null from GetTargetInfoContainerInternal instead of adding a new
			// entry.
			var infoContainers = m_Cache.Values;
			m_Cache = null;
			foreach(var infoContainer in infoContainers)
			{
				infoContainer.Dispose();
			}
		}

		#region ICommandTarget

		string ICommandTarget.CreateMacro(ICommand command)
		{
			return null;
		}

		CommandResult ICommandTarget.Execute(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			// The command ID is matched ordinally, and this path and the default path give the
			// same Ok result.
			if (c_UpdateExchangedObjectCommandID.Equals(command.CommandID, StringComparison.Ordinal))
			{
				return new CommandResult(CommandReturnCodes.Ok);
			}

			// default
			return new CommandResult(CommandReturnCodes.Ok);
		}

		void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			simpleDescription = null;
			detailedDescription = null;
			tooltipText = null;
		}

		TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
		{
			// always NON_UNDOABLE
			return TargetUndoBehavior.NON_UNDOABLE;
		}

		bool ICommandTarget.IsResponsible(ICommand command)
		{
			return false;
		}

		bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			return true;
		}

		#endregion

		//####################################################################################################
		//# ITargetInfoCache                                                                                 #
		//####################################################################################################

		public ITargetInfoContainer GetTargetInfoContainer(ICoreObject coreObj)
		{
			// Objects with no controller target get the shared null container; after Detach the
			// result is null.
			return GetTargetInfoContainerInternal(coreObj);
		}

		//####################################################################################################
		//# ITargetInfoCacheInternal                                                                         #
		//####################################################################################################

		private static bool GetSecurityEnabledValueOfTarget(TargetInfoContainer targetInfoContainer)
		{
			// If the compile attributes do not implement IMDDPlusServiceCompile, the target counts
			// as security-disabled, so the exchange comparison uses false for that side.
			if (!(targetInfoContainer.MDD.CompileAttributes is IMDDPlusServiceCompile compileAttributes))
				return false;

			return compileAttributes.SecurityEnabled;
		}

		public void UpdateTargetInfoCache(ICoreObject controllerTarget, MddVersionUpdateEventAction eventType)
		{
			if (controllerTarget == null)
			{
				throw new ArgumentNullException("controllerTarget");
			}
			// Objects that are neither controller nor card-reader targets are ignored silently,
			// before any container is created or refreshed.
			if (!InternalUtilities.IsControllerTarget(controllerTarget) && !InternalUtilities.IsCardReaderTarget(controllerTarget))
			{
				return;
			}

			// The version info is captured before any update step runs and is passed to
			// HandlePlcExchange as the source version; a target without target info throws
			// BlockLogicException.
			var sourceTargetVersionInfo = ((VELVOTROInfo)IecplUtilities.GetTargetInfo(controllerTarget) ?? throw new BlockLogicException("Parent not related to a controller target !!!")).VersionInfo;

			// Der Cache muss als erstes aktualisiert werden, da bei sehr vielen innerlichen Aktionen
			// auf diesen Cache zugegriffen wird, z.B. beim Suchen von Symbolen oder Parameter.
			var targetInfoContainer = (TargetInfoContainer)GetTargetInfoContainer(controllerTarget);
			targetInfoContainer.UpdateAfterDeviceChange();
			// The three init events share one path that only updates the MDD service; an unknown
			// value throws UnexpectedEnumValueException after the container has already been
			// refreshed.
			switch (eventType)
			{
				case MddVersionUpdateEventAction.INIT_MDD_FROM_TARGET_DATA:
				case MddVersionUpdateEventAction.INIT_MDD_AND_UPDATE_HANDLES:
				case MddVersionUpdateEventAction.UPDATE_PLCSCOPE_AND_INIT_MDD_AND_UPDATE_HANDLES:
					UpdateMddService(controllerTarget);
					break;
				case MddVersionUpdateEventAction.PLCEXCHANGE:
					HandlePlcExchange(controllerTarget, targetInfoContainer, sourceTargetVersionInfo);
					break;
				case MddVersionUpdateEventAction.PLCEXCHANGE_UNDO_REDO:
					HandlePlcExchangeUndoRedo(controllerTarget, targetInfoContainer);
					break;
				case MddVersionUpdateEventAction.PERSISTENCE_IMPORT_FINISHED:
					// When Iecpl is disabled for the target, the import ends with only the
					// container refresh above, skipping the persistent cache and the MDD service.
					if (PlcVersionInfo.IsIecplDisabledForTarget(controllerTarget))
					{
						break;
					}

					MddPersistentCache.UpdatePersistentCache_OfChangedTarget(controllerTarget);
					UpdateMddService(controllerTarget);
					break;
				default:
					throw new UnexpectedEnumValueException<MddVersionUpdateEventAction>(eventType);
			}
		}

		public void UpdateData(ICoreObject controllerTarget, ITargetInfoDataProvider dataProvider)
		{
			if (dataProvider == null)
			{
				throw new ArgumentNullException("dataProvider");
			}
			// A null controllerTarget is not rejected; it resolves to the shared null container,
			// which then receives the data.
			GetTargetInfoContainerInternal(controllerTarget).UpdateData(dataProvider);
		}

		#region Helpers

		private void UpdateMddService(ICoreObject controllerTarget)
		{
			// Unsupported controller targets are skipped without error, so callers can call this
			// without checking first.
			if (ReleaseManagementUtils.IsControllerTargetSupported(controllerTarget))
			{
				MddServiceFactory.UpdateMddService(controllerTarget);
			}
		}

		private void HandlePlcExchangeUndoRedo(ICoreObject controllerTarget, TargetInfoContainer targetInfoContainer)
		{
			// The in-memory cache is invalidated before UpdateMddService, so the rebuild does not
			// reuse MDD data held in memory.
			MddPersistentCache.InvalidateInMemoryCache(controllerTarget);
			UpdateMddService(controllerTarget);
			MddServiceFactory.PLCExchangeUndone(controllerTarget);
			NotifyClientsForDeviceChange(controllerTarget, targetInfoContainer.PlcScope, NotificationType.UNDO_PLCEXCHANGE);

			// Unlike HandlePlcExchange, undo/redo also invalidates the object state of every code
			// block, data block and user type, and resets FC property page descriptions.
			ResetExtraIconOfAllBlocks(controllerTarget);
			ResetBlockPropertyPageDescription(controllerTarget);
		}

		private void HandlePlcExchange(ICoreObject controllerTarget, TargetInfoContainer targetInfoContainer, VelvoTroVersionInfo sourceTargetVersionInfo)
		{
	        var cob = controllerTarget.Persistence;
	        if (cob.IsProjectConversionActive)
			{
				//Bei einer Projektkonvertierung ist die Änderung des MDD sehr drastisch. Da
				//bei einer Projektkonvertierung, die Bausteine in Standardsprache angelegt werden und 
				//somit intern kompiliert schon in *.plo Dateien abgelegt worden sind, würde zu einem falschen kompilierten Zustand führen.
				//Die Messages aus dem Compiler-Lauf sind dabei verloren. Somit bekommt der Anwender die Messages nie zu sehen.
				//Daher ist es besser es erst später im Controller-Specific-Convert zu machen.
				//Wichtig ist aber dennoch, dass das initiale Laden des MDD erfolgt.
				return;
			}

			// An unsupported container stops the exchange before the persistent cache or the MDD
			// service is touched.
			if (!targetInfoContainer.IsSupported)
			{
				return;
			}
			// The security flag is sampled before and after the cache, service and version package
			// updates; for example, false before and true after gives didSecurityModeChange = true
			// for PLCExchange.
			var targetSecurityEnabledBeforeExchange = GetSecurityEnabledValueOfTarget(targetInfoContainer);

			MddPersistentCache.UpdatePersistentCache_OfChangedTarget(controllerTarget);
			UpdateMddService(controllerTarget);
			((ITargetVersionPackageUpdater)targetInfoContainer).UpdateVersionPackage();

			var targetSecurityEnabledAfterExchange = GetSecurityEnabledValueOfTarget(targetInfoContainer);
			var didSecurityModeChange = !(targetSecurityEnabledBeforeExchange == targetSecurityEnabledAfterExchange);

			MddServiceFactory.PLCExchange(controllerTarget, didSecurityModeChange, sourceTargetVersionInfo);
			NotifyClientsForDeviceChange(controllerTarget, targetInfoContainer.PlcScope, NotificationType.PLCEXCHANGE);
		}
		private void NotifyClientsForDeviceChange(ICoreObject coreObject, PlcScope plcScope, NotificationType notificationType)
		{
			var filter = new DlcLoadFilter();
			var plcScopeStr = plcScope.AsString();
			filter.InterfaceIds = new[]{typeof(Siemens.Welrator.PlcLanguages.BlockLogic.Notifications.IChangeDevice).FullName};
			// Each DLC registered for IChangeDevice is considered; one that TryLoadDlc cannot load
			// returns null and is skipped.
			foreach (var metaInfo in WorkingContext.DlcManager.FindDlcMetaInfos(filter))
			{
				var isSuitableDlc = true;
				
				//If the Dlc only support a certain hardware family (expressed in keywords like "S7-1500" and "S7=1200") then only notify this
				//DLC, if the hardware family fits
				if (metaInfo.KeywordsEnumerable.Any(keyWordInMeta => !string.IsNullOrEmpty(keyWordInMeta) && Enum.IsDefined(typeof(PlcScope), keyWordInMeta))
				    && !metaInfo.KeywordsEnumerable.Contains(plcScopeStr))
				{
					isSuitableDlc = false;
				}
				if ( isSuitableDlc)
				{
					var dlc = WorkingContext.TryLoadDlc<Siemens.Welrator.PlcLanguages.BlockLogic.Notifications.IChangeDevice>(metaInfo.ServiceId);
					// The second argument is false for both exchange and undo/redo notifications.
					dlc?.NotifyDeviceChange(coreObject, false, notificationType);
				}
			}
		}
		#endregion

		//####################################################################################################
		//# Event Handling                                                                                   #
		//####################################################################################################

		private void CardReaderDrivePlugged(object sender, CardReaderDrivePluggedEventArgs e)
		{
			// The plugged slot object is passed as the target; UpdateTargetInfoCache ignores it
			// unless it is a controller or card-reader target.
			UpdateTargetInfoCache(e.CardReaderSlot, MddVersionUpdateEventAction.INIT_MDD_AND_UPDATE_HANDLES);
		}

		//####################################################################################################
		//# Internal                                                                                         #
		//####################################################################################################

		private ITargetInfoContainerInternal GetTargetInfoContainerInternal(ICoreObject coreObj)
		{
			// Any core object maps to its controller target, so all objects under one controller
			// share one container.
			var controllerTarget = coreObj == null ? null : coreObj.GetControllerTarget();
			if (controllerTarget == null)
			{
				return NullTargetInfo;
			}

			// The controller-target check comes first, so objects without one still get the null
			// container after Detach, while all other lookups return null.
			if (m_Cache == null)
			{
				return null;
			}

			if (m_Cache.TryGetValue(controllerTarget, out var cachedItem))
			{
				// A container marked target-deleted is disposed and replaced once the target
				// object itself is no longer deleted; if both report deleted, the old container is
				// still returned.
				if (cachedItem.IsTargetDeleted && !controllerTarget.IsDeleted)
				{
					cachedItem.Dispose();
				}
				else
				{
					return cachedItem;
				}
			}

			// The container gets this cache as owner; the indexer overwrites a disposed entry
			// under the same key.
			var result = new TargetInfoContainer(this, controllerTarget, m_CoreServiceFacade);
			m_Cache[controllerTarget] = result;
			return result;
		}

		private void ResetExtraIconOfAllBlocks(ICoreObject controllerTarget)
		{
			var metaInfo = controllerTarget.Context.Meta;
			var objTypes = new IObjectTypeInfo[]
			{
				metaInfo.GetObjectType(CodeBlockData.TypeId),
				metaInfo.GetObjectType(DataBlockData.TypeId),
				metaInfo.GetObjectType(UserTypeData.TypeId),
			};
			// The recursive, weak, all-permissions query collects blocks of the three types.
			// ToIECPLObject can yield null, which the null-conditional skips. The using disposes
			// the returned collection.
			using (var blocks = controllerTarget.GetLinkedObjects(
				TargetData.SWObjectsBelongingToMe,
				objTypes,
				GetLinkedObjectsFlags.Recursive | GetLinkedObjectsFlags.Weak | GetLinkedObjectsFlags.AllPermissions))
			{
				foreach (var obj in blocks.Cast<ICoreObject>().ToIECPLObject())
				{
					obj?.ObjectState.Invalidate();
				}
			}
		}

		private void ResetBlockPropertyPageDescription(ICoreObject controllerTarget)
		{
			var metaInfo = controllerTarget.Context.Meta;
			var objTypes = new IObjectTypeInfo[]
			{
				metaInfo.GetObjectType(CodeBlockData.TypeId),
			};
			(controllerTarget.GetIECPLObject() as IBlockBaseInternal)?.ResetPropertyPageDescription();
			using (var blocks = controllerTarget.GetLinkedObjects(
																	TargetData.SWObjectsBelongingToMe,
																	objTypes,
																	GetLinkedObjectsFlags.Recursive | GetLinkedObjectsFlags.Weak | GetLinkedObjectsFlags.AllPermissions))
			{
				foreach (var obj in blocks)
				{
					var iecplObj = ((ICoreObject)obj).GetIECPLObject();

					if (iecplObj == null || iecplObj.Blocktype != BlockClass.FC)
						continue;

					iecplObj.ResetPropertyPageDescription();
				}
			}
		}

		//####################################################################################################
		//# Properties                                                                                       #
		//####################################################################################################

		#region Properties

		private ITargetInfoContainerInternal NullTargetInfo
		{
			// Created once, with a null target, and reused for every lookup without a controller
			// target; it is kept outside m_Cache.
			get { return m_NullTargetInfo ?? (m_NullTargetInfo = new TargetInfoContainer(this, null, m_CoreServiceFacade)); }
		}

		private IMDDServiceFactoryInternal MddServiceFactory
		{
			get
			{
				// Resolved from the working context on every access rather than stored in a field.
				return WorkingContext.GetCommonService<IMDDServiceFactoryInternal>();
			}
		}

		private Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache.IMddPersistentCache MddPersistentCache
		{
			get
			{
				// Loaded through the DLC manager by its DLC id on each access.
				return WorkingContext.DlcManager.LoadByDlcId<Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache.IMddPersistentCache>(DlcIds.Iecpl.BlockLogic.MddPersistentCache);
			}
		}

		#endregion

	    /// <summary>
	    /// Keyed by controller target; Detach sets it to null, after which lookups for real targets
	    /// return null.
	    /// </summary>
	    private PEDictionary<ICoreObject, TargetInfoContainer> m_Cache = new PEDictionary<ICoreObject, TargetInfoContainer>();
	    private ICardReaderService m_CardReaderService;
	    private TargetInfoContainer m_NullTargetInfo;
	    private readonly ICoreExtensionServiceFacade m_CoreServiceFacade = CoreExtensionFacade.Instance;

		/// <summary>
		/// Compared ordinally against the command ID in Execute.
		/// </summary>
		private const string c_UpdateExchangedObjectCommandID = "Hwcn.UpdateExchangedObject";
	}
}
