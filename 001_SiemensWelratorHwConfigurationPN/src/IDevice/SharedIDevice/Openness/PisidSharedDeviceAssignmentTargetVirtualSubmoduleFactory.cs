/*
 * Provides the assignment target factory for virtual submodules on a shared-capable IDevice.
 * SharedObject is redirected to the object the helper resolves. Assigned connectors come from the
 * interface owning that submodule, and certain AMCommunicationType values make the property
 * read-only. The navigator is created lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.Meta.Attributes;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Navigation;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness.Abstraction;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness
{
	internal class PisidSharedDeviceAssignmentTargetVirtualSubmoduleFactory: PisidSharedDeviceAssignmentTargetInterfaceFactory
	  {
		  private readonly IPisidVirtualSubmoduleEomHelper m_VirtualSubmoduleEomHelper;
		  private IIDeviceNavigation m_IDeviceNavigator;

		  private IIDeviceNavigation IDeviceNavigator => m_IDeviceNavigator ?? ( m_IDeviceNavigator = new IDeviceNavigation() );

	    internal PisidSharedDeviceAssignmentTargetVirtualSubmoduleFactory([NotNull] ICoreObject sharedObject, IPisidRelevanceChecker relevanceChecker, IPisidVirtualSubmoduleEomHelper virtualSubmoduleEomHelper = null): base(sharedObject, relevanceChecker)
	    {
				// Unlike the sibling virtual submodule factories, this helper is optional and
				// defaults to one built from the passed object.
				m_VirtualSubmoduleEomHelper = virtualSubmoduleEomHelper ?? new PisidVirtualSubmoduleEomHelper(sharedObject);
	    }
	    
			internal PisidSharedDeviceAssignmentTargetVirtualSubmoduleFactory([NotNull] ICoreObject sharedObject): this(sharedObject, new PisidRelevanceCheckerForVirtualSubmodule())
			{
			}

		  protected override ICoreObject SharedObject => m_VirtualSubmoduleEomHelper.SharedObject;

		  protected override IEnumerable<ICoreObject> GetAssignedConnectors()
		  {
			  // Connectors are looked up on the owning interface's config object rather than on
			  // the virtual submodule itself.
			  ICoreObject responsibleInterface = IDeviceNavigator.GetInterfaceOfVirtualSubmodule(SharedObject);

			  return PisdService.GetAssignedConnectors(responsibleInterface.GetConfigObject());
			}

			protected override bool IsReadOnly()
			{
				// A missing attribute reads as 0. The property is read-only only when the value
				// matches one of the three listed communication types, for example
				// FromVirtualSubmoduleToCapableSubmodule.
				Int32 amCommunicationType = SharedObject.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("AMCommunicationType", new AttributeAccessCode(), 0);
				return (new[] {(int)AMCommunicationType.FromVirtualSubmoduleToCapableSubmodule, (int)AMCommunicationType.FromCapableSubmoduleToVirtualSubmodule, (int)AMCommunicationType.IRTCommunicationWithSharedDeviceSynchrony}).Contains(amCommunicationType);
			}
    }
}
