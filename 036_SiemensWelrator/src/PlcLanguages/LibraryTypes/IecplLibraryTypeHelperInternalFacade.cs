/*
 * Exposes two of the static helpers in IecplLibraryTypeHelperInternal through the
 * IIecplLibraryTypeHelperInternalFacade interface, so callers can depend on an interface instead
 * of static calls. The private constructor leaves the shared Instance as the only object, and each
 * method forwards its arguments unchanged.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.LibraryTypes
{
    public class IecplLibraryTypeHelperInternalFacade : IIecplLibraryTypeHelperInternalFacade
    {
        public static readonly IIecplLibraryTypeHelperInternalFacade Instance = new IecplLibraryTypeHelperInternalFacade();

        private IecplLibraryTypeHelperInternalFacade()
        {
        }

        public bool IsReleasedLibraryTypeInstance(ICoreObject coreObject, out IByCopyInstanceObject instance)
        {
            return IecplLibraryTypeHelperInternal.IsReleasedLibraryTypeInstance(coreObject, out instance);
        }

        public IEnumerable<IInstanceObject> GetInstancesIn(IVersionObject versionObject, IBrowsable parentDevice)
        {
            return IecplLibraryTypeHelperInternal.GetInstancesIn(versionObject, parentDevice);
        }
    }
}
