/*
 * Declares one method that notifies about a target object, flagged as started or not.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.ObjectFrame;

    public interface IGenerateBlocksNotificationPublisher
    {
        void Notify(ICoreObject target, bool started);
    }
}
