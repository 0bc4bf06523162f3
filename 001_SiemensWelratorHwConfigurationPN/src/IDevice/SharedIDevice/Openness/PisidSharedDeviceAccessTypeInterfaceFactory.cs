/*
 * Limits the shared device access type factory to objects that pass a PISID relevance check. By
 * default the interface checker is used, so only PN interface submodules in IO device mode on a
 * shared-capable IDevice with decentral PDev parametrization qualify. Subclasses can inject
 * another checker.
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
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness
{
	internal class PisidSharedDeviceAccessTypeInterfaceFactory : PisdSharedDeviceAccessTypeFactory
	{
		private IPisidRelevanceChecker PisidRelevanceChecker { get; }

		internal PisidSharedDeviceAccessTypeInterfaceFactory([NotNull] ICoreObject sharedObject, IPisidRelevanceChecker relevanceChecker = null) : base(sharedObject)
		{
			PisidRelevanceChecker =  relevanceChecker ?? new PisidRelevanceCheckerForInterface();
		}

		public override bool IsRelevant()
		{
			// This is evaluated against SharedObject, which subclasses may redirect.
			return PisidRelevanceChecker.IsRelevant(SharedObject);
		}
	}
}
