/*
 * Records and queries the F-engine's messages per module of a CPU. CreateEntry returns an entry
 * that AddEntry then stores, and entries are looked up or checked by object id and removed by
 * Clear.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// The F-engine's messages on the modules of a CPU, kept per module.
    /// </summary>
    public interface ICpuHardwareFeedback
    {
        IHardwareFeedbackEntry CreateEntry(ObjectId objectId, string serviceId, string messageId);

        /// <summary>
        /// Builds the same kind of entry, also carrying the F-leaf, a location object and the
        /// location's text.
        /// </summary>
        IHardwareFeedbackEntry CreateNavigationEntry(ObjectId objectId, string serviceId, string messageId, object failsafeLeaf, object locationObject, string locationText);

        void AddEntry(IHardwareFeedbackEntry entry);

        void AddEntry(ObjectId objectId, string serviceId, string messageId, params string[] messageParameterMapping);

        void Clear();

        IModuleHardwareFeedback GetModuleHardwareFeedback(ObjectId objectId);

        bool HasHardwareFeedbackEntries(ObjectId objectId);
    }
}
