namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The kind of change made to a dynamic binding.
    /// </summary>
    public enum DynamicBindingAction
    {
        Define,
        Change,
        Remove
    }
}
