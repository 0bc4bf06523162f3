/*
 * Reuses the interface access-configured factory for virtual submodules. It injects a virtual
 * submodule relevance checker and redirects SharedObject to whatever the helper resolves: the
 * opposite virtual submodule when one exists, otherwise the passed object. The short constructor
 * builds both collaborators from the passed object.
 */
using JetBrains.Annotations;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Meta.Attributes;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Facades;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness.Abstraction;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness
{
	internal class PisidSharedDeviceAccessConfiguredVirtualSubmoduleFactory : PisidSharedDeviceAccessConfiguredInterfaceFactory
	{
		private IPisidVirtualSubmoduleEomHelper m_VirtualSubmoduleEomHelper;

		internal PisidSharedDeviceAccessConfiguredVirtualSubmoduleFactory([NotNull] ICoreObject sharedObject, IPisidRelevanceChecker relevanceChecker, IPisidVirtualSubmoduleEomHelper virtualSubmoduleEomHelper): base(sharedObject, relevanceChecker)
		{
			m_VirtualSubmoduleEomHelper = virtualSubmoduleEomHelper;
		}

		internal PisidSharedDeviceAccessConfiguredVirtualSubmoduleFactory([NotNull] ICoreObject sharedObject): this(sharedObject, new PisidRelevanceCheckerForVirtualSubmodule(), new PisidVirtualSubmoduleEomHelper(sharedObject))
		{
		}

		/// <summary>
		/// Because this replaces the base SharedObject, the inherited relevance check, getter and
		/// setter all act on the resolved object rather than on the constructor argument.
		/// </summary>
		protected override ICoreObject SharedObject => m_VirtualSubmoduleEomHelper.SharedObject;
	}
}
