/*
 * Limits the shared device assignment target factory to objects that pass a PISID relevance check,
 * using the interface submodule checker unless another one is supplied.
 */
using JetBrains.Annotations;
using Siemens.Automation.Meta.Attributes;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness.Abstraction;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness
{
	internal class PisidSharedDeviceAssignmentTargetInterfaceFactory: PisdSharedDeviceAssignmentTargetFactory
	  {
		  private IPisidRelevanceChecker PisidRelevanceChecker { get; }

		  internal PisidSharedDeviceAssignmentTargetInterfaceFactory([NotNull] ICoreObject sharedObject, IPisidRelevanceChecker relevanceChecker = null): base(sharedObject)
	    {
				// When null is passed, the fallback interface checker rejects anything that is not
				// a PN interface submodule with decentral PDev parametrization.
				PisidRelevanceChecker =  relevanceChecker ?? new PisidRelevanceCheckerForInterface();
	    }

     
			public override bool IsRelevant()
			{
				return PisidRelevanceChecker.IsRelevant(SharedObject);
			}
    }
}
