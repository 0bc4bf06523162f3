namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Provides a method to evtalin contained object in block specific
    /// modes and offers an opportunity to fill the result list in every
    /// concrete block with access and not relevant objects.
    /// </summary>
    public interface IAccessObjectProvider
    {
        /// <summary>
        /// Gets the accesses objects.
        /// </summary>
        /// <returns>
        /// Array with access objects.
        /// </returns>
        ICoreObject[] GetAccessObjects();
    }
}
