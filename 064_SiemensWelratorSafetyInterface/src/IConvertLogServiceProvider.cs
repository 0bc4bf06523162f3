/*
 * Returns a location navigator for the convert log of a failsafe object, typed IFObject despite
 * the CPU-style parameter name.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    internal interface IConvertLogServiceProvider
    {
        ILocationNavigator GetConvertLogNavigator(IFObject fCpu);
    }
}
