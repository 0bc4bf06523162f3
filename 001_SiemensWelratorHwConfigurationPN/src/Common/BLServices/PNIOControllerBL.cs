/*
 * Adds to the connector the controller-specific IsMasterType flag and a link to the IO system
 * object reached through the core object's MasterToMastersystem link. Each override handles only
 * its own name or key and passes every other one to PNIOConnectorBL, so the inherited connector
 * properties and the parent interface link keep working.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem;
using Siemens.Welrator.HwConfiguration.Model;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices;

internal class PNIOControllerBL : PNIOConnectorBL, ITypedModelObjectIOController, ITypedModelObjectIOConnector, Basics.Utilities._Interfaces.TypedModelObjects.Base.ITypedModelObjectBase, Basics.Utilities._Interfaces.TypedModelObjects.Base.ITypedModelObjectVisitable, System.IDisposable
{
	/// <summary>
	/// Backed by GetIsMasterTypeBLP, which falls back to false when no value is stored.
	/// </summary>
	public bool IsMasterType => GetBLProperty<bool>("IsMasterType").PropertyValue;

	/// <summary>
	/// Null whenever registration was skipped because the core object had no MasterToMastersystem
	/// link.
	/// </summary>
	public ITypedModelObjectIOSystem MasterToMasterSystem => GetLinkedBLServiceList<ITypedModelObjectIOSystem>("ITypedModelObjectIOSystem").FirstOrDefault();

	protected PNIOControllerBL(string blServiceName, IConfigBase configObject)
		: base(blServiceName, configObject)
	{
	}

	protected PNIOControllerBL(string blServiceName, ICoreObject coreObject)
		: base(blServiceName, coreObject)
	{
	}

	protected override void OnLinkedBLServiceRegistrationRequest(string linkedBLServiceKey, string linkedBLServiceName)
	{
		if (linkedBLServiceKey == "ITypedModelObjectIOSystem")
		{
			ICoreObject linkedObject = CoreObject.GetLinkedObject(DeviceItemData.MasterToMastersystem);
			// With no link nothing is registered, so the linked list stays empty and
			// MasterToMasterSystem returns null rather than throwing.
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
			// Base names are added first, so the connector properties precede IsMasterType in the
			// list.
			base.CollectGenericBehavioralPropertyNames(behavioralPropertyNames);
			behavioralPropertyNames.Add("IsMasterType");
		}
	}

	protected override void OnBLPropertyRegistrationRequest(string blPropertyName)
	{
		// Only this one name is handled here; all others, including the connector properties, go
		// to the base switch.
		if (blPropertyName == "IsMasterType")
		{
			base.BehaviorManager.RegisterBLProperty<bool>("IsMasterType", GetIsMasterTypeBLP);
		}
		else
		{
			base.OnBLPropertyRegistrationRequest(blPropertyName);
		}
	}

	private bool GetIsMasterTypeBLP(AttributeAccessCode ac)
	{
		return base.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("IsMasterType", ac, false);
	}
}
