namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog
{
    /// <summary>
    /// Selects what a status trigger condition is tied to; None is the zero default, so an
    /// uninitialised value means no condition.
    /// </summary>
    public enum StatusTriggerConditionType
    {
        None = 0,
        InstanceDB,
        CallPath,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        InstanceDb = InstanceDB,
    }
}
