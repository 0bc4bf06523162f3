namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Extends the IPropertyAdapter interface with a method which is used by some context specific views.
    /// </summary>
    public interface IPropertyDirectAccess
    {
        /// <summary>
        /// Sets the value without any restriction to the cached notification and therefore the history.
        /// </summary>
        void SetValueWithoutCommand(string attribute, object value);
    }
}
