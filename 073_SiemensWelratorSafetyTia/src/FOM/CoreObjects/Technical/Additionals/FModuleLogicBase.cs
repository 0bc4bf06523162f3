/*
 * Common base for the module logic classes: it keeps the failsafe module passed in, rejecting
 * null, and reads its module information and data structure afresh from the module on each access.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal abstract class FModuleLogicBase
    {
        protected IFModule FModule { get; }

        protected IFModuleInformation ModuleInformation => FModule.ModuleInformation;

        protected IFModuleDataStructure DataStructure => FModule.DataStructure;

        protected FModuleLogicBase(IFModule fModule)
        {
            if (fModule == null)
            {
                throw new ArgumentNullException(nameof(fModule));
            }
            FModule = fModule;
        }
    }
}
