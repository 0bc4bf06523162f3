/*
 * Exposes a connector's stored attributes as named, typed properties and links the connector to
 * the interface service of its parent core object. Each public getter asks GetBLProperty for a
 * name. That name has to appear both in CollectGenericBehavioralPropertyNames and as a case in
 * OnBLPropertyRegistrationRequest, where it is bound to a private reader that fetches the
 * attribute from ConfigObject with a fallback value. Subclasses extend each override chain with
 * their own names and hand every other name or link key back down here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices;

internal class PNIOConnectorBL : TypedModelObjectBaseBL, ITypedModelObjectIOConnector, ITypedModelObjectBase, ITypedModelObjectVisitable, IDisposable
{
	/// <summary>
	/// The stored byte is cast straight to the enum with no range check, so a byte with no defined
	/// member gives an unnamed enum value.
	/// </summary>
	public PnUpdateTimeMode PnUpdateTimeMode => (PnUpdateTimeMode)GetBLProperty<byte>("PnUpdateTimeMode").PropertyValue;

	public PnUpdateTimeMode PnUpdateTimeModeIePbLink => (PnUpdateTimeMode)GetBLProperty<byte>("PnUpdateTimeModeIePbLink").PropertyValue;

	public long PnIoUserAdjustedUpdTime => GetBLProperty<long>("PnIoUserAdjustedUpdTime").PropertyValue;

	public long PnIoUserAdjustedUpdTimeIePbLink => GetBLProperty<long>("PnIoUserAdjustedUpdTimeIePbLink").PropertyValue;

	/// <summary>
	/// The property name carries an "Array" suffix, while the reader behind it fetches the
	/// attribute "PnStationNumbers"; a missing attribute surfaces here as an empty sequence.
	/// </summary>
	public IEnumerable<int> PnStationNumbers => GetBLProperty<int[]>("PnStationNumbersArray").PropertyValue;

	/// <summary>
	/// Resolved through the link registered under this same key in
	/// OnLinkedBLServiceRegistrationRequest, that is, the service of the parent core object;
	/// FirstOrDefault yields null when the list is empty.
	/// </summary>
	public Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface.ITypedModelObjectPNInterface PNInterface => GetLinkedBLServiceList<Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface.ITypedModelObjectPNInterface>("ITypedModelObjectPNInterface").FirstOrDefault();

	public byte PnIrtSyncRole => GetBLProperty<byte>("PnIrtSyncRole").PropertyValue;

	public long PnIoFrameClass => GetBLProperty<long>("PnIoFrameClass").PropertyValue;

	protected PNIOConnectorBL(string blServiceName, IConfigBase configObject)
		: base(blServiceName, configObject)
	{
	}

	protected PNIOConnectorBL(string blServiceName, ICoreObject coreObject)
		: base(blServiceName, coreObject)
	{
	}

	protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
	{
		if (linkedBLServiceKey == "ITypedModelObjectPNInterface")
		{
			// The interface is taken to be the direct parent of this connector in the core object
			// tree, with no further lookup.
			RegisterLinkedBLService(CoreObject.GetParent(), linkedBLServiceKey, linkedBLServiceName);
		}
		else
		{
			base.OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
		}
	}

	protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
	{
		// A null list is ignored, so not even the base names are collected.
		if (behavioralPropertyNames != null)
		{
			base.CollectGenericBehavioralPropertyNames(behavioralPropertyNames);
			// Each string added here must match a case label in OnBLPropertyRegistrationRequest
			// and the name passed by the matching getter, or the property is listed without a
			// reader.
			behavioralPropertyNames.Add("PnIoFrameClass");
			behavioralPropertyNames.Add("PnIoUserAdjustedUpdTime");
			behavioralPropertyNames.Add("PnIoUserAdjustedUpdTimeIePbLink");
			behavioralPropertyNames.Add("PnIrtSyncRole");
			behavioralPropertyNames.Add("PnStationNumbersArray");
			behavioralPropertyNames.Add("PnUpdateTimeMode");
			behavioralPropertyNames.Add("PnUpdateTimeModeIePbLink");
		}
	}

	protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
	{
		// The generic type in each registration has to equal the type the getter passes to
		// GetBLProperty, for example int[] for "PnStationNumbersArray" on both sides.
		switch (blPropertyName)
		{
		case "PnUpdateTimeMode":
			base.BehaviorManager.RegisterBLProperty<byte>("PnUpdateTimeMode", GetPnUpdateTimeModeBLP);
			break;
		case "PnUpdateTimeModeIePbLink":
			base.BehaviorManager.RegisterBLProperty<byte>("PnUpdateTimeModeIePbLink", GetPnUpdateTimeModeIePbLinkBLP);
			break;
		case "PnIoUserAdjustedUpdTime":
			base.BehaviorManager.RegisterBLProperty<long>("PnIoUserAdjustedUpdTime", GetPnIoUserAdjustedUpdTimeBLP);
			break;
		case "PnIoUserAdjustedUpdTimeIePbLink":
			base.BehaviorManager.RegisterBLProperty<long>("PnIoUserAdjustedUpdTimeIePbLink", GetPnIoUserAdjustedUpdTimeIePbLinkBLP);
			break;
		case "PnStationNumbersArray":
			base.BehaviorManager.RegisterBLProperty<int[]>("PnStationNumbersArray", GetPnStationNumbersBLP);
			break;
		case "PnIrtSyncRole":
			base.BehaviorManager.RegisterBLProperty<byte>("PnIrtSyncRole", GetPnIrtSyncRoleBLP);
			break;
		case "PnIoFrameClass":
			base.BehaviorManager.RegisterBLProperty<long>("PnIoFrameClass", GetPnIoFrameClassBLP);
			break;
		default:
			// Names not known here fall through to the base class so that its properties still get
			// readers.
			base.OnBLPropertyRegistrationRequest(blPropertyName);
			break;
		}
	}

	private byte GetPnUpdateTimeModeBLP(AttributeAccessCode ac)
	{
		return base.ConfigObject.AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeMode", ac, 0);
	}

	private byte GetPnUpdateTimeModeIePbLinkBLP(AttributeAccessCode ac)
	{
		return base.ConfigObject.AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeModeIePbLink", ac, 0);
	}

	private long GetPnIoUserAdjustedUpdTimeBLP(AttributeAccessCode ac)
	{
		return base.ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnIoUserAdjustedUpdTime", ac, 0L);
	}

	private long GetPnIoUserAdjustedUpdTimeIePbLinkBLP(AttributeAccessCode ac)
	{
		return base.ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnIoUserAdjustedUpdTimeIePbLink", ac, 0L);
	}

	private int[] GetPnStationNumbersBLP(AttributeAccessCode ac)
	{
		// A null fallback is passed, so a missing array attribute comes back as null and is
		// checked next.
		IArrayAccess<int> arrayAttribute = base.ConfigObject.AttributeAccess.GetArrayAttribute<int>("PnStationNumbers", ac, (IArrayAccess<int>)null);
		if (arrayAttribute == null)
		{
			// An empty array instead of null lets callers enumerate PnStationNumbers with no null
			// check.
			return new int[0];
		}
		return Utility.ToArray(arrayAttribute);
	}

	private byte GetPnIrtSyncRoleBLP(AttributeAccessCode ac)
	{
		return base.ConfigObject.AttributeAccess.GetAnyAttribute<byte>("PnIrtSyncRole", ac, 0);
	}

	private long GetPnIoFrameClassBLP(AttributeAccessCode ac)
	{
		// Unlike the other readers, the fallback is the MultiDeviceUnicast constant converted to
		// byte and then widened to long; the conversion runs on every call, even when the
		// attribute exists.
		return base.ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnIoFrameClass", ac, Convert.ToByte(BusinessLogic.Constants.AttributeValues.PnIoFrameClass.MultiDeviceUnicast));
	}
}
