/*
 * Declares a public resolver that tells whether it can handle a given core object and yields IFCpu
 * instances. ResolveFCpus takes no argument, so its input comes from the implementation's own
 * state.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.EngineeringServices.Containment;
using Siemens.Automation.ObjectFrame.EngineeringServices.Container;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    public interface IDeviceConnectionResolver
    {
        IEnumerable<IFCpu> ResolveFCpus();
        bool CanResolve(ICoreObject coreObject);
    }
}
