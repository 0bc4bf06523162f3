namespace Siemens.Welrator.Lang.IPI.File.BL
{
    using System;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Finds the IPI target instance (or type) of an IPI instance (or type) id; null when there is none.
    /// </summary>
    internal interface IIpiTargetLookupService
    {
        ICoreObject GetInstance(Guid instanceId);

        ICoreObject TryGetInstanceOrTRef(Guid instanceId, string instanceName);

        ICoreObject GetType(Guid typeId);
    }
}
