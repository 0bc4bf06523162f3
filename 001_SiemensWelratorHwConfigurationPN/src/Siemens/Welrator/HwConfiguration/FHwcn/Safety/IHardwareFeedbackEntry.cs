using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Safety
{
    /// <summary>
    /// One message of the safety program about a hardware object, shown in the hardware configuration's feedback: the
    /// object, the message with its parameters and where it navigates to (the members its implementer, the safety
    /// core's HardwareFeedbackEntry, has and its callers use).
    /// </summary>
    public interface IHardwareFeedbackEntry
    {
        object this[string param] { get; set; }

        ObjectId ObjectId { get; set; }

        string ServiceId { get; set; }

        string MessageId { get; set; }

        IEnumerable<object> MessageParameterMapping { get; set; }

        object LocationObject { get; set; }

        object FailsafeLeaf { get; set; }

        string LocationText { get; set; }

        ILocationNavigator LocationNavigator { get; set; }

        bool HasParameter(string param);
    }
}
