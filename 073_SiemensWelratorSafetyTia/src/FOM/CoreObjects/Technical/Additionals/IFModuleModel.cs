/*
 * Declares a module model holding the module, module info and CPU core objects along with info and
 * data-structure views. UpdateModel refreshes it, and the two events let dependants react to
 * updates and to deletion of the module info.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IFModuleModel
    {
        ICoreObject ModuleCore { get; }

        ICoreObject ModuleInfoCore { get; }

        ICoreObject CpuCore { get; }

        IFModuleInfo ModuleInfo { get; }

        IFIODataStructure DataStructure { get; }

        void UpdateModel();

        event EventHandler OnModelUpdated;
        event EventHandler OnModuleInfoDeleted;       
    }
}
