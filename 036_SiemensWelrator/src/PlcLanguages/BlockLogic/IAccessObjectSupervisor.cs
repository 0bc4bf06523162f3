namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Provides a method to evtalin contained object in block specific
    /// modes and offers an opportunity to give the block information about the access
    /// to an other block.
    /// </summary>
    public interface IAccessObjectSupervisor
    {
        /// <summary>
        /// Sets an access object from the contained list to the block.
        /// </summary>
        void SetAccessObject(ICoreObject accessObject);
    }
}
