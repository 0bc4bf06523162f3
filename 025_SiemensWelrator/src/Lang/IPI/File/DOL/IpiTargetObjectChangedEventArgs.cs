namespace Siemens.Welrator.Lang.IPI.File.DOL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.IPI.DOLExternal;
    using Siemens.Welrator.Lang.IPI.Utilities.DeviceModelView;

    /// <summary>
    /// The ipi target object changed event args, as its users build and read it: the target objects
    /// that changed, and why.
    /// </summary>
    public class IpiTargetObjectChangedEventArgs : EventArgs
    {
        public IpiTargetObjectChangedEventArgs(IEnumerable<IIpiTargetObjectProxy> changedObjects, PlcStructureTypeChangeReason changeReason)
        {
            ChangedObjects = changedObjects?.ToList() ?? new List<IIpiTargetObjectProxy>();
            ChangeReason = changeReason;
        }

        public IReadOnlyList<IIpiTargetObjectProxy> ChangedObjects { get; }

        public PlcStructureTypeChangeReason ChangeReason { get; }
    }
}
