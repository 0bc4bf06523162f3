using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Internal extensions of the library content resource manager.
    /// </summary>
    public interface ILCSResourceManagerInternal
    {
        /// <summary>
        /// Occurs when the project version changed.
        /// </summary>
        event EventHandler<LcsProjectVersionChangedEventArgs> ProjectVersionChanged;
    }
}
