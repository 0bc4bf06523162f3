using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The data of an action on configuration objects (create, copy, move, exchange, edit ...).</summary>
    public interface IActionData
    {
        /// <summary>The object the action is now handling.</summary>
        IConfigObject CurrentObject { get; }

        IFeedbackContext FeedbackContext { get; }

        NameObjectCollection CustomArguments { get; }

        ActionReturnCode ReturnCode { get; set; }

        ActionModes ActionMode { get; set; }

        /// <summary>The core objects the action acts on.</summary>
        IEnumerable<ICoreObject> ActionObjects { get; }

        /// <summary>Has the ACF finish the imported or migrated object once the import or migration is done.</summary>
        void FinalizeImportOrMigration(IFinalizeImportOrMigration acf);

        void Init(IFeedbackContext feedbackContext);

        void AddObject(ICoreObject coreObject);
    }
}
