/*
 * Reads the state of a safety mode support block from the access proxy, mapping each property onto
 * a differently named proxy member. It writes the block's input through
 * WriteSafetyModeBlockInInput and returns the proxy's bool result.
 */
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Blocks
{
	class SafetyModeSupportBlock : FOnlineBlock, ISafetyModeSupportBlock
	{
		public SafetyModeSupportBlock(IFOnlineAccessProxy accessProxy)
			:base (accessProxy)
		{ }

		public bool QOutput
		{
			get { return OnlineAccessProxy.SafetyModeBlockQ; }
		}

		public bool HasDeactivatedSafetyModeTimeout
		{
			get { return OnlineAccessProxy.HasDeactivatedSafetyModeTimeout; }
		}

		/// <summary>
		/// Returns the proxy's SafetyModeBlockConfiguredTimeoutMs, and RemainingModeTimeOutput
		/// likewise returns SafetyModeBlockRemainingTimeMs.
		/// </summary>
		public int ModeWdTimeInput
		{
			get { return OnlineAccessProxy.SafetyModeBlockConfiguredTimeoutMs; }
		}

		public int RemainingModeTimeOutput
		{
			get { return OnlineAccessProxy.SafetyModeBlockRemainingTimeMs; }
		}

		public bool WriteSafetyModeBlockInInput(uint value)
		{
			return OnlineAccessProxy.WriteSafetyModeBlockInInput(value);
		}
	}
}
