namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The kind of change made to a dynamic binding.
    /// </summary>
    public enum DynamicBindingAction
    {
        Define,
        Change,
        Remove,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AddDynamicPasswordBinding = 3,
        ChangeDynamicPasswordBinding = 4,
    }
}
