using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces
{
    internal interface IObjectCollector
    {
        /// <summary>
        /// Returns the core objects of the given core type that the upgrade must process.
        /// </summary>
        IEnumerable<ICoreObject> GetObjectsToUpgrade(Type coreType);

        /// <summary>
        /// Returns the core objects of the given core type below the CPU (its device target) that the upgrade must process.
        /// </summary>
        IEnumerable<ICoreObject> GetObjectsToUpgrade(Siemens.Welrator.Safety.Interface.FOM.IUnspecificCpu cpu, Type coreType);
    }
}
