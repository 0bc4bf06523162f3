using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.CommonInterface.Isochron;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	/// The send clock properties of the send clock parameter block: bit 0 set means the send clock may be adapted
	/// (e.g. to the one of a higher-level IO controller), clear means it is fixed. It is fixed while the interface
	/// exchanges frames with IO devices of its own, takes part in a sync domain, or aligns its send clock with
	/// another interface.
	/// </summary>
	internal class SendClockPropertiesCalculator : ISendClockPropertiesCalculator
	{
		private const int c_SendClockFixed = 0;
		private const int c_SendClockAdaptable = 1;

		private const AlignmentStates c_AlignedStates = AlignmentStates.IsAligned | AlignmentStates.AsLeader | AlignmentStates.AsFollower;

		public int Calculate(IConfigObject interfaceSubModule, int notIDeviceFrameCount, AlignmentStates alignmentState)
		{
			if (interfaceSubModule == null)
			{
				throw new ArgumentNullException(nameof(interfaceSubModule));
			}

			if (notIDeviceFrameCount > 0
				|| PnAttributeUtility.GetAdjustedSyncRole(interfaceSubModule) != PnIrtSyncRole.None
				|| (alignmentState & c_AlignedStates) != AlignmentStates.None)
			{
				return c_SendClockFixed;
			}

			return c_SendClockAdaptable;
		}
	}
}
