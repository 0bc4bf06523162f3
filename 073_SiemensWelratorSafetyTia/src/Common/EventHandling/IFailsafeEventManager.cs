/*
 * Registry linking event sources to event handlers: plugins of both kinds register and unregister
 * here, and the manager can mute all sources, resume them, or clean them up.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
	public interface IFailsafeEventManager
	{
		void RegisterEventHandlerPlugin(IFailsafeEventHandlerPlugin eventHandlerPlugin);
		void UnregisterEventHandlerPlugin(IFailsafeEventHandlerPlugin eventHandlerPlugin);
		void RegisterEventSourcePlugin(IFailsafeEventSourcePlugin eventSourcePlugin);
		void UnregisterEventSourcePlugin(IFailsafeEventSourcePlugin eventSourcePlugin);

		void MuteAllSources();
		void ResumeAllSources();
		void CleanupEventSources();
	}
}
