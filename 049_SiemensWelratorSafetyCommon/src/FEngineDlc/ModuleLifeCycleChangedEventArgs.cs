/*
 * Event data naming the F-module that a lifecycle event refers to; a null module is rejected when
 * the object is built.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    public class ModuleLifeCycleChangedEventArgs : EventArgs
    {
        public ModuleLifeCycleChangedEventArgs(IFModule fModule)
        {
            FModule = fModule ?? throw new ArgumentNullException("fModule");
        }

        public IFModule FModule { get; }
    }
}
