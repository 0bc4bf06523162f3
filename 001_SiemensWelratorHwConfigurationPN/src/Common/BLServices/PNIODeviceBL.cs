/*
 * Adds to the connector the device-specific PnIoSdbUpdateTime value and a link to the IO system
 * object reached through the core object's HeadModuleToMastersystem link. The IO system key
 * matches the one the controller class uses, but it resolves a different link type. Every name or
 * key other than its own goes to PNIOConnectorBL, so the connector properties and the parent
 * interface link stay available.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem;
using Siemens.Welrator.HwConfiguration.Model;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices;

internal class PNIODeviceBL : PNIOConnectorBL, ITypedModelObjectIODevice, ITypedModelObjectIOConnector, Basics.Utilities._Interfaces.TypedModelObjects.Base.ITypedModelObjectBase, Basics.Utilities._Interfaces.TypedModelObjects.Base.ITypedModelObjectVisitable, System.IDisposable
{
	/// <summary>
	/// Null when the core object had no HeadModuleToMastersystem link, since nothing was registered
	/// for this key.
	/// </summary>
	public ITypedModelObjectIOSystem HeadModuleToMasterSystem => GetLinkedBLServiceList<ITypedModelObjectIOSystem>("ITypedModelObjectIOSystem").FirstOrDefault();

	/// <summary>
	/// Backed by GetPnIoSdbUpdateTimeBLP, which passes 0 as its fallback.
	/// </summary>
	public long PnIoSdbUpdateTime => GetBLProperty<long>("PnIoSdbUpdateTime").PropertyValue;

	protected PNIODeviceBL(string blServiceName, IConfigBase configObject)
		: base(blServiceName, configObject)
	{
	}

	protected PNIODeviceBL(string blServiceName, ICoreObject coreObject)
		: base(blServiceName, coreObject)
	{
	}

	protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
	{
		if (linkedBLServiceKey == "ITypedModelObjectIOSystem")
		{
			ICoreObject linkedObject = CoreObject.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem);
			// A missing head-module link skips registration and leaves the list empty rather than
			// registering a null object.
			if (linkedObject != null)
			{
				RegisterLinkedBLService(linkedObject, linkedBLServiceKey, linkedBLServiceName);
			}
		}
		else
		{
			base.OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
		}
	}

	protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
	{
		if (behavioralPropertyNames != null)
		{
			// Base names come first, and PnIoSdbUpdateTime is then appended after the connector
			// names.
			base.CollectGenericBehavioralPropertyNames(behavioralPropertyNames);
			behavioralPropertyNames.Add("PnIoSdbUpdateTime");
		}
	}

	protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
	{
		if (blPropertyName == "PnIoSdbUpdateTime")
		{
			base.BehaviorManager.RegisterBLProperty<long>("PnIoSdbUpdateTime", GetPnIoSdbUpdateTimeBLP);
		}
		else
		{
			base.OnBLPropertyRegistrationRequest(blPropertyName);
		}
	}

	private long GetPnIoSdbUpdateTimeBLP(AttributeAccessCode ac)
	{
		// The attribute name matches the registered property name here, unlike the station numbers
		// property in the connector class.
		return base.ConfigObject.AttributeAccess.GetAnyAttribute<long>("PnIoSdbUpdateTime", ac, 0L);
	}
}
