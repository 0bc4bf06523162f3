using System.Collections;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The call of a consistency check: it collects the result of each checked object and logs the findings.</summary>
    public interface ICheckConsistencyMethodData : IMethodData
    {
        /// <summary>What the checks of one run share, so that an object is checked once.</summary>
        IDictionary CacheData { get; }

        /// <summary>Starts the result of the object; false when it was already started in this run.</summary>
        bool InitializeReturnCode(IConfigBase configObject);

        ActionReturnCode GetReturnCode(IConfigBase configObject);

        /// <summary>Sets the object's result; a result never gets better within a run.</summary>
        void SetReturnCode(IConfigBase configObject, ActionReturnCode returnCode);

        void Log(IConfigBase configObject, string feedbackServiceId, string messageId, MessageCellParameters parameters, string attribute);

        /// <summary>Logs a message about the object as a whole.</summary>
        void Log(IConfigBase configObject, string feedbackServiceId, string messageId, MessageCellParameters parameters);

        /// <summary>Logs a message without parameters.</summary>
        void Log(IConfigBase configObject, string feedbackServiceId, string messageId);

        /// <summary>Logs the message, with the editor its location is best shown in.</summary>
        void Log(IConfigBase configObject, string feedbackServiceId, string messageId, MessageCellParameters parameters, string attribute, string preferredEditor);
    }
}
