using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The 'ITargetInfoContainer' has the possibility to cache the 'VELVOTROInfo' of the corresponding 'ICoreObject' (see ITargetInfoCache). 
    /// </summary>
    [PublicUse]
    public interface ITargetInfoContainer : VELVOTROInfo
    {
        /// <summary>
        /// This event is raised to signal that something about the target has changed. (PLC-Configuration, Version, Firmware, Libraries).
        /// </summary>
        event TargetInfoChanged TargetInfoChanged;
    }

    /// <summary>
    /// This delegate is used to signal that something about the target has changed. If somebody is caching the TargetInfo this should updated.
    /// </summary>
    [PublicUse]
    public delegate void TargetInfoChanged();
}
