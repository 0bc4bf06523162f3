/*
 * Typed view of a station, reached through ITypedModelObjectPNInterface.Station: it exposes
 * UICapabilities as a long and the station's runtime modules as a sequence of
 * ITypedModelObjectModule.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Modules;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Station
{
    public interface ITypedModelObjectStation : ITypedModelObjectBase
    {
        long UICapabilities { get; }

        IEnumerable<ITypedModelObjectModule> RuntimeModules { get; }
    }
}
