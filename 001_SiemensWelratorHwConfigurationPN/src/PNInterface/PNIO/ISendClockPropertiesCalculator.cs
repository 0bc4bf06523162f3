/*
 * Declares one calculation contract that maps an interface submodule, a frame count and an
 * alignment state to an integer.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface.Isochron;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	internal interface ISendClockPropertiesCalculator
	{
		int Calculate(IConfigObject interfaceSubModule, int notIDeviceFrameCount,
			AlignmentStates alignmentState);
	}
}
