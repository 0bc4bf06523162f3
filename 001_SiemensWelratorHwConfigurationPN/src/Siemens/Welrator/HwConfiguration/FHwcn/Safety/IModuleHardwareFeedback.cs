using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// The feedback entries of one hardware module (the members its implementer, the safety core's
    /// ModuleHardwareFeedback, lists as this interface's).
    /// </summary>
    public interface IModuleHardwareFeedback
    {
        void AddEntry(IHardwareFeedbackEntry entry);

        IEnumerable<IHardwareFeedbackEntry> Entries { get; }

        void Clear();
    }
}
