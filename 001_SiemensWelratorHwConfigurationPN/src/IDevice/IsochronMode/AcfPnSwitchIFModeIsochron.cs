/*
 * Extends the CPU interface mode-switching ACF with isochronous-mode handling for an interface
 * submodule. InitAcf stores the ACF manager and chains to the base. It then subscribes to
 * PnIsochron, PnIoOperatingMode and PnPdevParametrizationDecentral changes, and registers two
 * computed minimum-time attributes and a multicast method when the feature flag is on and the
 * submodule reports integrated isochronous IDevice support; PrepareRemove drops the subscriptions.
 * The change handlers add or remove the isochronous extension or decentral ACFs, clear the
 * interface flag and reset virtual submodule timing through IsochronModeUtility, and refresh the
 * property view captured in EditPrepare.
 */
using System;
using Siemens.Automation.CommonServices.Domain.HWObjectDataModel;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.IsochronMode;

/// <summary>
/// Handles the ACF for the isochronous mode of an Interface submodule.
/// </summary>
[Siemens.Welrator.HwConfiguration.Basics.Acf.Acf("AcfPnSwitchIFModeIsochron", 12, 0, 0, 0)]
public class AcfPnSwitchIFModeIsochron : AcfPnSwitchIFModeCpu
{
	/// <summary>
	/// Captured in EditPrepare for property page edits only and never cleared; while it is null the
	/// handlers skip the property view refresh.
	/// </summary>
	private IPropertyViewControlWrapper m_PvcWrapper;

	/// <summary>
	/// Set in InitAcf; OnPnIDeviceIsoModeChanged and GetToValid read it, so neither may run before
	/// InitAcf.
	/// </summary>
	private IAcfManager m_AcfManager;

	/// <summary>
	/// Same string as IsochronModeUtility.Constants.AcfPnModeDeviceIFIsochronName; keep both in
	/// step.
	/// </summary>
	protected override string AcfPnModeDeviceIFCpuName => "AcfPnModeDeviceIFIsochron";

	/// <summary>
	/// Initializes a new instance of the <see cref="T:Siemens.Simatic.HwConfiguration.PNFunctions.IDevice.IsochronMode.AcfPnSwitchIFModeIsochron" /> class.
	/// </summary>
	/// <param name="acfInfo">The acf information.</param>
	public AcfPnSwitchIFModeIsochron(IAcfInfo acfInfo)
		: base(acfInfo)
	{
	}

	/// <summary>
	/// Initializes the ACF for the isochronous mode.
	/// </summary>
	/// <param name="acfManager">The ACF manager.</param>
	public override void InitAcf(IAcfManager acfManager)
	{
		// Checked first so that nothing is stored or registered for a null manager.
		if (acfManager == null)
		{
			throw new ArgumentNullException("acfManager");
		}
		m_AcfManager = acfManager;
		base.InitAcf(acfManager);
		// Unregistered as the first step of PrepareRemove.
		acfManager.Events.RegisterAttributeChanged("PnIsochron", OnPnIDeviceIsoModeChanged);
		IConfigBase configBase = acfManager.ConfigObject;
		if (configBase != null)
		{
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			// Only the access result matters: IsOkay tells whether the submodule has the
			// PnIsochronousMode attribute, and the value read is discarded.
			configBase.AttributeAccess.GetAnyAttribute<bool>("PnIsochronousMode", attributeAccessCode, false);
			if (attributeAccessCode.IsOkay && !IsIntegratedIsochronIDeviceSupported(configBase))
			{
				// Submodules with integrated isochronous IDevice support get no extension ACF; the
				// operating mode handler adds or removes the same ACF under the same rule.
				AcfUtility.AddAcf(configBase, new AcfAttribute("AcfIsochronIDeviceExtension", 12, 0, 0, 0));
			}
		}
		// Both conditions must hold; the calculated attributes are then served by the getter and
		// setter delegates below.
		if (Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-IsochronIdevice-For-Tigerlake-Controllers") && IsIntegratedIsochronIDeviceSupported(configBase))
		{
			configBase.AttributeAccess.AddAnyAttribute<long>("PnIsoTiMinCalculated", CalculatePnIsoTiMin, SetPnIsoTiMin);
			configBase.AttributeAccess.AddAnyAttribute<long>("PnIsoToMinCalculated", CalculatePnIsoToMin, SetPnIsoToMin);
			configBase.BaseActions.RegisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethod_SetBackPackAttributes);
		}
		// The operating mode and decentral parametrization handlers are registered last, after the
		// base initialisation.
		InitActions(acfManager);
	}

	/// <summary>
	/// Prepares the ACF for remove.
	/// </summary>
	/// <param name="acfManager">The ACF manager.</param>
	public override void PrepareRemove(IAcfManager acfManager)
	{
		if (acfManager == null)
		{
			throw new ArgumentNullException("acfManager");
		}
		acfManager.Events.UnregisterAttributeChanged("PnIsochron", OnPnIDeviceIsoModeChanged);
		// Base removal runs between unregistering PnIsochron and closing the handlers that
		// InitActions registered.
		base.PrepareRemove(acfManager);
		CloseActions(acfManager);
	}

	/// <summary>
	/// Prepares the edit action.
	/// </summary>
	/// <param name="sequenceNumber">The sequence number.</param>
	/// <param name="data">The data.</param>
	protected override void EditPrepare(int sequenceNumber, IActionData data)
	{
		// Action data that is not edit data returns without calling the base EditPrepare.
		if (!(data is IEditActionData editActionData))
		{
			return;
		}
		if (editActionData.EditMode == "EmbeddedPropertyPage" || editActionData.EditMode == "PropertyPage")
		{
			// Yields null when the argument is not a wrapper; other edit modes leave any earlier
			// wrapper in place.
			m_PvcWrapper = editActionData.CustomArguments["PropertyViewControlWrapper"] as IPropertyViewControlWrapper;
		}
		base.EditPrepare(sequenceNumber, data);
	}

	/// <summary>
	/// Unloads the ACFs for an IDevice.
	/// </summary>
	/// <param name="interfaceSubmodule">The interface submodule.</param>
	protected override void UnLoadAcfsForIDevice(IConfigBase interfaceSubmodule)
	{
		// A null submodule is ignored silently, whereas RefreshOperatingMode throws.
		if (interfaceSubmodule == null)
		{
			return;
		}
		base.UnLoadAcfsForIDevice(interfaceSubmodule);
		Siemens.Welrator.HwConfiguration.Basics.Acf.IAcf acfByName = interfaceSubmodule.AcfManager.GetAcfByName("AcfPnDxDeviceSdbBase");
		if (acfByName != null)
		{
			// After the base unload, the SDB base ACF is initialised again against the submodule's
			// own manager if it is still attached.
			acfByName.InitAcf(interfaceSubmodule.AcfManager);
		}
	}

	/// <summary>
	/// Reacts to a PnIoOperatingMode change: an old value above 1 removes ACFs, and a null or lower
	/// old value adds them. Example: old value 2 without integrated support removes the extension
	/// ACF; old value 0 adds it.
	/// </summary>
	private void OnPnOperatingModeChangedIso(object sender, ConfigObjectEventArgs e)
	{
		IConfigBase interfaceSubmodule = sender as IConfigBase;
		ObjectChangedEventArgs objectChangedEventArgs = e as ObjectChangedEventArgs;
		// Null is tested first because the old value is then unboxed to uint.
		if (objectChangedEventArgs.OldValue != null && (uint)objectChangedEventArgs.OldValue > 1u)
		{
			// Attributes are left alone during undo and when the operational mode carries the
			// SupportingUnchangeableIoSystemTypeSwitching flag.
			if (!objectChangedEventArgs.CreatedDuringUndo && (interfaceSubmodule.OperationalMode & OperationalModes.SupportingUnchangeableIoSystemTypeSwitching) == 0)
			{
				// The interface flag is cleared before the virtual submodule timing is reset.
				IsochronModeUtility.DisableInterfaceSubmoduleIsochronMode(interfaceSubmodule);
				IsochronModeUtility.ResetIsochronModeAttributesOnVirtualSubmodules(interfaceSubmodule);
			}
			// Without integrated support the extension ACF is used; with it, the decentral ACF is
			// used, but only when the feature flag is on.
			if (!IsIntegratedIsochronIDeviceSupported(interfaceSubmodule))
			{
				AcfUtility.RemoveAcf(interfaceSubmodule, new AcfAttribute("AcfIsochronIDeviceExtension", 12, 0, 0, 0));
			}
			else if (Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-IsochronIdevice-For-Tigerlake-Controllers"))
			{
				AcfUtility.RemoveAcf(interfaceSubmodule, new AcfAttribute("AcfPnIsochronIFDecentral", 12, 0, 0, 0));
			}
		}
		else
		{
			if (!IsIntegratedIsochronIDeviceSupported(interfaceSubmodule))
			{
				AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute("AcfIsochronIDeviceExtension", 12, 0, 0, 0));
			}
			else if (Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-IsochronIdevice-For-Tigerlake-Controllers"))
			{
				AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute("AcfPnIsochronIFDecentral", 12, 0, 0, 0));
			}
		}
		// Skipped during undo and before a property page edit has supplied a wrapper.
		if (m_PvcWrapper != null && !objectChangedEventArgs.CreatedDuringUndo)
		{
			m_PvcWrapper.UpdatePropertyView();
		}
	}

	/// <summary>
	/// After the base refresh, adds the decentral ACF only for an IDevice operating mode with the
	/// feature flag on and integrated support; a null submodule throws.
	/// </summary>
	protected override void RefreshOperatingMode(IConfigBase interfaceSubmodule)
	{
		if (interfaceSubmodule == null)
		{
			throw new ArgumentNullException("interfaceSubmodule");
		}
		base.RefreshOperatingMode(interfaceSubmodule);
		if (IsOperatingModeIDevice(interfaceSubmodule) && Siemens.Automation.Features.FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-IsochronIdevice-For-Tigerlake-Controllers") && IsIntegratedIsochronIDeviceSupported(interfaceSubmodule))
		{
			AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute("AcfPnIsochronIFDecentral", 12, 0, 0, 0));
		}
	}

	/// <summary>
	/// Switches isochronous mode off when the old value was 1, or when the current value is 0 while
	/// PnIsochron and ClockSyncModeInternal are both true.
	/// </summary>
	private void OnPnPdevParametrizationDecentralChangedIso(object sender, ConfigObjectEventArgs e)
	{
		IConfigBase interfaceSubmodule = sender as IConfigBase;
		ObjectChangedEventArgs objectChangedEventArgs = e as ObjectChangedEventArgs;
		// Defaults to 1 so that a missing attribute cannot satisfy the value-0 test.
		uint anyAttribute = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnPdevParametrizationDecentral", new AttributeAccessCode(), 1u);
		bool anyAttribute2 = interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIsochron", new AttributeAccessCode(), defaultValue: false);
		bool anyAttribute3 = interfaceSubmodule.AttributeAccess.GetAnyAttribute("ClockSyncModeInternal", new AttributeAccessCode(), defaultValue: false);
		// Example: old value 1 disables regardless of the rest; old value 2, current 0 and both
		// flags true also disables; current 0 with PnIsochron false does nothing.
		if (((uint?)objectChangedEventArgs.OldValue == 1) || (anyAttribute == 0 && anyAttribute2 && anyAttribute3))
		{
			// During undo nothing changes and the view is not refreshed.
			if (!objectChangedEventArgs.CreatedDuringUndo)
			{
				IsochronModeUtility.DisableInterfaceSubmoduleIsochronMode(interfaceSubmodule);
				IsochronModeUtility.ResetIsochronModeAttributesOnVirtualSubmodules(interfaceSubmodule);
				if (m_PvcWrapper != null)
				{
					m_PvcWrapper.UpdatePropertyView();
				}
			}
		}
	}

	/// <summary>
	/// Keeps the virtual submodules' ClockSyncMode in line with the interface PnIsochron flag; does
	/// nothing during undo.
	/// </summary>
	private void OnPnIDeviceIsoModeChanged(object sender, ConfigObjectEventArgs e)
	{
		if (e.CreatedDuringUndo)
		{
			return;
		}
		IConfigObject interfaceSubmodule = sender as IConfigObject;
		if (IsochronModeUtility.IsInterfaceSubmoduleIsochronModeEnabled(interfaceSubmodule))
		{
			EngineeringSystemStates engineeringSystemState = m_AcfManager.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
			// Each masked flag is compared with Undefined, so enabling spreads only when none of
			// Shutdown, Increase and Idle is set; disabling resets without this check.
			if ((engineeringSystemState & EngineeringSystemStates.Shutdown) == EngineeringSystemStates.Undefined && (engineeringSystemState & EngineeringSystemStates.Increase) == EngineeringSystemStates.Undefined && (engineeringSystemState & EngineeringSystemStates.Idle) == EngineeringSystemStates.Undefined)
			{
				IsochronModeUtility.SetIsochronModeAttributesToVirtualSubmodules(interfaceSubmodule);
			}
		}
		else
		{
			// Resets ClockSyncMode and also the IO base and minimum times on every virtual
			// submodule.
			IsochronModeUtility.ResetIsochronModeAttributesOnVirtualSubmodules(interfaceSubmodule);
		}
		// Runs in both branches, even when the state check skipped the spreading.
		if (m_PvcWrapper != null)
		{
			m_PvcWrapper.UpdatePropertyView();
		}
	}

	/// <summary>
	/// A missing attribute reads as false, meaning no integrated support.
	/// </summary>
	private static bool IsIntegratedIsochronIDeviceSupported(IConfigBase interfaceSubmodule)
	{
		return interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoIntegratedIsochronIDeviceSupported", new AttributeAccessCode(), false);
	}

	/// <summary>
	/// Getter for PnIsoToMinCalculated: rounds the output-valid time plus OutputMin times the base
	/// up to a multiple of the base. Example: base 4 and OutputMin 3 give 12; an output-valid time
	/// of 10 gives 22 / 4 = 5.5, ceiling 6, result 24.
	/// </summary>
	private long CalculatePnIsoToMin(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, long defaultValue)
	{
		int anyAttribute = configAttributes.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIsoT_IO_BASE", accessCode, 0);
		// A zero base returns 0 before the division, which would otherwise throw.
		if (anyAttribute == 0)
		{
			return 0L;
		}
		// This read uses a fresh access code, while the base read used the caller's code.
		int outputMinTime = configAttributes.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIsoT_IO_OutputMin", accessCode.GetNew(), 0) * anyAttribute;
		// Dividing in decimal keeps the fraction until Math.Ceiling rounds it.
		return (long)Math.Ceiling((decimal)(GetToValid(configAttributes) + outputMinTime) / (decimal)anyAttribute) * (long)anyAttribute;
	}

	/// <summary>
	/// Calls CalculateTimeIoOutputValid through the submodule's actions and converts its return
	/// value to int; a failed call yields 0, so the To minimum then rests on OutputMin alone.
	/// </summary>
	private int GetToValid(IConfigBase interfaceSubmodule)
	{
		IMethodData methodData = m_AcfManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
		methodData.Name = "CalculateTimeIoOutputValid";
		if (interfaceSubmodule.BaseActions.CallMethod(methodData))
		{
			return Convert.ToInt32(methodData.ReturnValue);
		}
		return 0;
	}

	/// <summary>
	/// Setter for PnIsoTiMinCalculated; a check-only call accepts any value without writing.
	/// </summary>
	private void SetPnIsoTiMin(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, long newValue, bool checkOnly)
	{
		if (checkOnly)
		{
			return;
		}
		configAttributes.AttributeAccess.SetAnyAttribute("PnIsoTiMinCalculated", newValue);
	}

	/// <summary>
	/// Getter for PnIsoTiMinCalculated: base times InputMin, each widened to long first so that the
	/// product cannot overflow int. Example: base 4 and InputMin 3 give 12; a missing attribute
	/// reads as 0 and gives 0.
	/// </summary>
	private long CalculatePnIsoTiMin(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, long defaultValue)
	{
		return (long)configAttributes.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIsoT_IO_BASE", accessCode, 0) * (long)configAttributes.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PnIsoT_IO_InputMin", accessCode, 0);
	}

	/// <summary>
	/// Setter for PnIsoToMinCalculated; a check-only call returns without writing.
	/// </summary>
	private void SetPnIsoToMin(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, long newValue, bool checkOnly)
	{
		if (checkOnly)
		{
			return;
		}
		// Writes through the internal access, like SetPnIsoTiMin.
		configAttributes.AttributeAccess.SetAnyAttribute("PnIsoToMinCalculated", newValue);
	}

	/// <summary>
	/// Applies only key 1 of the Attributes dictionary, converting its string with Convert.ToInt32
	/// and writing it to PnIsoTiToCalcMode; other keys are ignored, and null data or a
	/// non-dictionary argument returns at once.
	/// </summary>
	private void MulticastMethod_SetBackPackAttributes(IMethodData methodData)
	{
		if (methodData == null || !(methodData.Arguments["Attributes"] is System.Collections.Generic.IDictionary<long, string> dictionary))
		{
			return;
		}
		AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
		IAttributeAccess attributeAccess = methodData.ConfigObject.AttributeAccess;
		foreach (System.Collections.Generic.KeyValuePair<long, string> item in dictionary)
		{
			if (item.Key == 1)
			{
				attributeAccessCode = attributeAccess.SetAnyAttribute("PnIsoTiToCalcMode", Convert.ToInt32(item.Value));
			}
			// Reset after every entry, whether it was applied or not.
			attributeAccessCode.Reset();
		}
	}

	/// <summary>
	/// CloseActions unregisters exactly these handlers; keep the two lists matched.
	/// </summary>
	private void InitActions(IConfigObject mgr)
	{
		IConfigEvents events = mgr.Events;
		events.RegisterAttributeChanged("PnIoOperatingMode", OnPnOperatingModeChangedIso);
		events.RegisterAttributeChanged("PnPdevParametrizationDecentral", OnPnPdevParametrizationDecentralChangedIso);
	}

	private void CloseActions(IConfigObject mgr)
	{
		IConfigEvents events = mgr.Events;
		events.UnregisterAttributeChanged("PnIoOperatingMode", OnPnOperatingModeChangedIso);
		events.UnregisterAttributeChanged("PnPdevParametrizationDecentral", OnPnPdevParametrizationDecentralChangedIso);
	}
}
