/*
 * An IO system's typed model object, holding one controller and a sequence of devices. Both
 * connector kinds also return an IO system, so a walk can go from a system to its connectors and
 * back.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.Filter;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.InputParameters;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem
{
    public interface ITypedModelObjectIOSystem : ITypedModelObjectBase
    {
        ITypedModelObjectIOController PNIOController { get; }

        IEnumerable<ITypedModelObjectIODevice> PNIODevices { get; }
    }
}
