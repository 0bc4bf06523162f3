/*
 * Adapts the access type factory to virtual submodules. It checks relevance through the interface
 * that owns the virtual submodule and redirects SharedObject to what the helper resolves: the
 * opposite virtual submodule when present, else the passed one. The short constructor creates the
 * default checker and helper.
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
	internal class PisidSharedDeviceAccessTypeVirtualSubmoduleFactory : PisidSharedDeviceAccessTypeInterfaceFactory
	{
		private IPisidVirtualSubmoduleEomHelper m_VirtualSubmoduleEomHelper;

		internal PisidSharedDeviceAccessTypeVirtualSubmoduleFactory([NotNull] ICoreObject sharedObject, IPisidRelevanceChecker relevanceChecker, IPisidVirtualSubmoduleEomHelper virtualSubmoduleEomHelper): base(sharedObject, relevanceChecker)
		{
			m_VirtualSubmoduleEomHelper = virtualSubmoduleEomHelper;
		}

		internal PisidSharedDeviceAccessTypeVirtualSubmoduleFactory([NotNull] ICoreObject sharedObject): this(sharedObject, new PisidRelevanceCheckerForVirtualSubmodule(), new PisidVirtualSubmoduleEomHelper(sharedObject))
		{
		}

		/// <summary>
		/// With this override, the inherited IsRelevant checks the resolved object, not the
		/// constructor argument.
		/// </summary>
		protected override ICoreObject SharedObject => m_VirtualSubmoduleEomHelper.SharedObject;
	}
}
