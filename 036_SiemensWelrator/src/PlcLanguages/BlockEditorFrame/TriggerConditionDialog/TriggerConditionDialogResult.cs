using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog
{
    /// <summary>
    /// The result created by the <see cref="IECPLTriggerConditionDialog"/> and passed through the <see cref="ITriggerConditionDialogBuilder"/>
    /// to the external reader. 
    /// </summary>
    public struct TriggerConditionDialogResult
    {
        /// <summary> The type of the condition requested.</summary>
        public StatusTriggerConditionType TriggerType { get; set; }
        
        /// <summary> The CallPath, if the condition is for code at call depth 1+</summary>
        public CallPath CallPath { get; set; }

        /// <summary> Instance DB, if the selected Code block is depending on one. </summary>
        public IDataBlock InstanceDB { get; set; }
    }
}
