/*
 * Base for the isochronous-mode settings of a device interface that may be assigned to a
 * controller interface. InitActions registers the generic methods "GetIsochronousModeData" and
 * "RefreshIsochronousPVC" and the RefreshPVC attribute, and UnregisterGenericMethods removes the
 * same two methods. The consistency check, the Ti/To lookup and both global Ti/To cache methods
 * first look up this interface's controller interface and do nothing, or return the default, when
 * there is none. Changes of the PnIsochron attribute are compared with IsoModeActive, and
 * switching it off turns off clock sync mode on the isochronous submodules.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Structs;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.PnIsochron;
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using System.Linq;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIsochron
{
	public abstract class AcfPnIsochronIFDecentralBase : AcfPnIsochronBase, IFinalizeImportOrMigration
	{
		protected AcfPnIsochronIFDecentralBase(IAcfInfo acfInfo)
			: base(acfInfo)
		{
		}

		protected override void InitActions()
		{
			base.InitActions();
			IBaseActions baseActions = ConfigObject.BaseActions;
			baseActions.RegisterMethod("GetIsochronousModeData", new MethodCallback(GenericMethodGetIsochronousModeData));
			baseActions.RegisterMethod("RefreshIsochronousPVC", new MethodCallback(GenericMethodRefreshIsochronousPVC));
			// Adds the bool attribute that GenericMethodRefreshIsochronousPVC flips on each call.
			ConfigObject.AttributeAccess.AddAnyAttribute<bool>("RefreshPVC", null, false, false, "Siemens.Welrator.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
		}

		protected override void MethodConsistencyCheck(IMethodData methodData)
		{
			ICheckConsistencyMethodData checkConsistencyMethodData = (ICheckConsistencyMethodData)(object)methodData;
			// Without a controller interface above this device interface there is nothing to check
			// against, so the whole check is skipped.
			if (NavigationUtilities.GetControllerInterfaceOfDeviceInterface((checkConsistencyMethodData != null) ? ((IMethodData)checkConsistencyMethodData).ConfigObject.CoreObject : null) == null)
			{
				return;
			}
			// All checks run only while bit 128 of the operational mode is clear.
			if (((int)((IMethodData)checkConsistencyMethodData).ConfigObject.OperationalMode & 128) == 0)
			{
				bool anyAttribute = ((IMethodData)checkConsistencyMethodData).ConfigObject.AttributeAccess.GetAnyAttribute("PnIsochron", new AttributeAccessCode(), false);
				IBLService serviceName = BLServiceFactory.GetBLService<ICompileCacheBehavior>(((IMethodData)checkConsistencyMethodData).ConfigObject, "PnIsochronIFDecentralBL");
				// The BL service is shared by every check below and is disposed when they finish.
				using (serviceName)
				{
					// The Ti/To, coupling and PIP checks apply only while PnIsochron is on.
					if (anyAttribute)
					{
						AttributeValues.PnIoOperatingMode operatingMode = AttributeUtilities.GetOperatingMode((IConfigObject)(object)((IMethodData)checkConsistencyMethodData).ConfigObject);
						// The extra shared-device check runs only for an IO device with a shared
						// interface.
						if (operatingMode != AttributeValues.PnIoOperatingMode.None && operatingMode == AttributeValues.PnIoOperatingMode.IoDeviceWithSharedInterface)
						{
							SharedDeviceUtility.ConsistencyCheck_IsochronAndDeviceWithSharedInterface(checkConsistencyMethodData, serviceName);
						}
						// The Ti/To range is checked only when the update-time check returns true.
						if (PnIsochronUtilities.CheckUpdateTimeGreaterThanTiToValue(((IMethodData)checkConsistencyMethodData).ConfigObject, checkConsistencyMethodData, serviceName))
						{
							PnIsochronUtilities.CheckIsochronTiToValueRange(((IMethodData)checkConsistencyMethodData).ConfigObject, checkConsistencyMethodData, serviceName);
						}
						PnIsochronUtilities.CheckIfIsoCouplingSupported(((IMethodData)checkConsistencyMethodData).ConfigObject, checkConsistencyMethodData, serviceName);
						// The compile scope is passed on only for an integrated shareable device;
						// every other device gets a null scope.
						ICoreObject scope = (IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(((IMethodData)checkConsistencyMethodData).ConfigObject.CoreObject) ? (methodData.Arguments["CompileScope"] as ICoreObject) : null);
						PnIsochronUtilities.CheckPIPSettingsOfIODevice(((IMethodData)checkConsistencyMethodData).ConfigObject, checkConsistencyMethodData, scope);
					}
					// The isochronous submodules are checked even when PnIsochron is off, so
					// modules left in isochronous mode are still reported.
					PnIsochronUtilities.CheckIsochronSubmodulesInIoDevice(((IMethodData)checkConsistencyMethodData).ConfigObject.CoreObject, checkConsistencyMethodData, serviceName);
				}
			}
		}

		protected void TurnOffClockSyncMode()
		{
			// Collects the default runtime elements that the IsochronModules extension selects and
			// maps each one to its config object.
			IEnumerable<IConfigBase> configElements = (from element in GeneralUtilities.GetDefaultRuntimeElementsWithBLExtension(ConfigObject.CoreObject, new IsochronModules(ConfigObject.CoreObject))
				select (IConfigBase)ConfigObject.HwcnBasicsFacade.GetConfigObject(element));
			SetClockSyncmodePnSubmodules(configElements);
		}

		protected virtual void IsoActiveChanged(bool isoActive)
		{
			// Only switching off has side effects here: clock sync mode is turned off and the page
			// is flagged for a PVC update. Switching on does nothing.
			if (!isoActive)
			{
				TurnOffClockSyncMode();
				AttributeUtilities.SetDirtyFlagForPVCUpdate(ConfigObject);
			}
		}

		protected override void OnPnIsochronChanged(object sender, ConfigObjectEventArgs e)
		{
			// Changes from undo, or made while IO is in data exchange, compiling or running an
			// optimized online compile, are ignored and IsoModeActive keeps its old value.
			if (e == null || e.CreatedDuringUndo || (ConfigObject.HwcnBasicsFacade.EngineeringSystemState & (EngineeringSystemStates.IOInDataExchange | EngineeringSystemStates.Compiling | EngineeringSystemStates.OptimizeOnlineCompile)) != 0)
			{
				return;
			}
			bool anyAttribute = ((IConfigObject)ConfigObject).AttributeAccess.GetAnyAttribute("PnIsochron", new AttributeAccessCode(), false);
			// IsoModeActive is updated only after IsoActiveChanged returns, so an override still
			// sees the previous state there.
			if (anyAttribute != IsoModeActive)
			{
				IsoActiveChanged(anyAttribute);
				IsoModeActive = anyAttribute;
			}
		}

		/// <summary>
		/// Method "GetIsochronousModeData": the isochronous mode data record of the module given in "Module" (none: slot 0,
		/// subslot 1) in the data model "PnIsoDataModel" (none: model 1), returned in "IsochronousModeDataBlockEntry";
		/// the return value tells whether the record could be built.
		/// </summary>
		protected virtual void GenericMethodGetIsochronousModeData(IMethodData methodData)
		{
			IConfigBase module = methodData.Arguments["Module"] as IConfigBase;
			PnIsoDataModel isoDataModel = methodData.Arguments["PnIsoDataModel"] is PnIsoDataModel dataModel ? dataModel : PnIsoDataModel.Model1;
			bool returnValueOk;
			byte[] block = SdbUtility.GetIsochronousModeData(ConfigObject, module, out returnValueOk, isoDataModel);
			// The dataset is filled in only when the call succeeded and produced a block. If it
			// succeeds with a null block, the return value is true but no entry is set.
			if (returnValueOk && block != null)
			{
				ParameterDatasetStruct isochronousModeDataset = new ParameterDatasetStruct();
				// The dataset is numbered with the isochronous block ID, and the raw block becomes
				// its only parameter block.
				isochronousModeDataset.ParaDSNumber = PnConstants.IsochronousBlockID;
				isochronousModeDataset.AddParaBlock(block);
				methodData.Arguments["IsochronousModeDataBlockEntry"] = isochronousModeDataset;
			}
			methodData.ReturnValue = returnValueOk;
		}

		/// <summary>
		/// Method "RefreshIsochronousPVC": the isochronous page is shown anew (its view listens to "RefreshPVC", which is
		/// flipped so that every call changes it).
		/// </summary>
		protected virtual void GenericMethodRefreshIsochronousPVC(IMethodData methodData)
		{
			// Reads the current value, with false when it is unset, and writes its negation, so
			// false becomes true and then false again.
			bool refreshPvc = ConfigObject.AttributeAccess.GetAnyAttribute<bool>("RefreshPVC", new AttributeAccessCode(), false);
			ConfigObject.AttributeAccess.SetAnyAttribute<bool>("RefreshPVC", !refreshPvc);
		}

		protected override long GetOBPnIsoTiTo(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, long defaultValue)
		{
			ICoreObject controllerInterfaceOfDeviceInterface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(ConfigObject.CoreObject);
			if (controllerInterfaceOfDeviceInterface == null)
			{
				return defaultValue;
			}
			IConfigObject configObject = ConfigObject.HwcnBasicsFacade.GetConfigObject(controllerInterfaceOfDeviceInterface);
			// A controller that has no PnIoSuppSCF3 value, read as the sentinel -1, gets the
			// default Ti/To value.
			if (configObject.AttributeAccess.GetAnyAttribute("PnIoSuppSCF3", new AttributeAccessCode(), -1L) == -1)
			{
				return defaultValue;
			}
			// The global Ti/To cache for this controller interface is enabled, and cleared, before
			// the value is read from it.
			if (!GlobalTiToCache.IsEnabledFor(controllerInterfaceOfDeviceInterface))
			{
				GlobalTiToCache.EnableAndClearGlobalTiToCache(controllerInterfaceOfDeviceInterface);
			}
			// The value is taken from the controller interface's config object, not from this one.
			return GetOBPnIsoTiToValue(configObject, attributeProperties?.Name, accessCode, defaultValue);
		}

		protected override void UnregisterGenericMethods(IBaseActions baseActions)
		{
			// With a null baseActions, not even the base methods are unregistered.
			if (baseActions != null)
			{
				base.UnregisterGenericMethods(baseActions);
				// These are the two methods registered in InitActions.
				baseActions.UnregisterMethod("GetIsochronousModeData");
				baseActions.UnregisterMethod("RefreshIsochronousPVC");
			}
		}

		protected override IEomPropertyAdapterFactory GetIsochronEomPropertyAdapterFactory(IConfigBase configBase)
		{
			return new IFDecentralIsochronEomPropertyAdapterFactory(configBase);
		}

		internal override void ProcessPrintAnchor(IMethodData methodData)
		{
			IActionDataPrintItem targetForPrinting = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;
			Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting.IPrintingSection printSectionInfo = methodData.Arguments["PrintSection"] as Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting.IPrintingSection;
			// Only the isochronous menu section is printed here, and only when the print item
			// carries action data.
			if (((IActionDataItem)targetForPrinting).ActionData != null && printSectionInfo != null && printSectionInfo.SectionId.Contains(PnConstants.ParameterIsochronMenu))
			{
				IConfigBase configBase = ConfigObject;
				PrintingUtilitiesWorkingContextProvider workingContextProvider = new PrintingUtilitiesWorkingContextProvider(GeneralUtilities.GetWorkingContext(configBase));
				// A temporary PVC is built only to create the property adapters and the overview
				// section, and it is disposed right after printing.
				using (PnIsochronIFDecentralPvc pnIsochronIFDecentralPvc = new PnIsochronIFDecentralPvc(configBase, "PN_Dialog_Isochron", new List<string>(), workingContextProvider, null, false))
				{
					ConfigPropertyContainer allPropertyAdapters = new ConfigPropertyContainer();
					pnIsochronIFDecentralPvc.CreatePropertyAdaptersForPrinting(allPropertyAdapters);
					AddIsochronPage(targetForPrinting, printSectionInfo, allPropertyAdapters);
					AddOverviewSection(targetForPrinting, printSectionInfo, pnIsochronIFDecentralPvc);
				}
			}
		}

		internal override void EnableAndClearGlobalTiToCache()
		{
			// With no cache object, or with no controller interface, the call does nothing, and
			// the same holds for DisableGlobalTiToCache.
			if (GlobalTiToCache == null)
			{
				return;
			}
			ICoreObject controllerInterfaceOfDeviceInterface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(ConfigObject.CoreObject);
			if (controllerInterfaceOfDeviceInterface != null)
			{
				GlobalTiToCache.EnableAndClearGlobalTiToCache(controllerInterfaceOfDeviceInterface);
			}
		}

		internal override void DisableGlobalTiToCache()
		{
			if (GlobalTiToCache == null)
			{
				return;
			}
			ICoreObject controllerInterfaceOfDeviceInterface = NavigationUtilities.GetControllerInterfaceOfDeviceInterface(ConfigObject.CoreObject);
			if (controllerInterfaceOfDeviceInterface != null)
			{
				GlobalTiToCache.DisableGlobalTiToCache(controllerInterfaceOfDeviceInterface);
			}
		}
	}
}
