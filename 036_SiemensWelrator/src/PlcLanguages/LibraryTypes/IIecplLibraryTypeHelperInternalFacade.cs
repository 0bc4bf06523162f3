/*
 * Tests whether a core object is a released library type instance and returns the by-copy instance
 * through an out parameter. It also lists the instances of a version object under a parent device.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.LibraryTypes
{
    public interface IIecplLibraryTypeHelperInternalFacade
    {
        bool IsReleasedLibraryTypeInstance(ICoreObject coreObject, out IByCopyInstanceObject instance);
        IEnumerable<IInstanceObject> GetInstancesIn(IVersionObject versionObject, IBrowsable parentDevice);
    }
}
