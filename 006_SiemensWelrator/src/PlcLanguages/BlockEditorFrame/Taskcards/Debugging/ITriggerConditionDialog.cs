using Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    /// <summary>
    /// Interface of the dialog, which is opened by clicking by ... button in the Debugger Task Card, cell Location.
    /// </summary>
    public interface ITriggerConditionDialog
    {
        /// <summary>
        /// Selected type of the trigger condition.
        /// </summary>
        StatusTriggerConditionType TriggerType { get; }
        /// <summary>
        /// Call path in the case that the trigger type is the call path hit execution.
        /// </summary>
        CallPath CallPath { get; }
        /// <summary>
        /// Instance DB in the case that the trigger type is the instance DB access.
        /// </summary>
        IDataBlock InstanceDB { get; }
    }
}
