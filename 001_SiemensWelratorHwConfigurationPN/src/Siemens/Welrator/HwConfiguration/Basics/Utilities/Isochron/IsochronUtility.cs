using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron.ParameterChangedNotifications.InputParameters;
using Siemens.Welrator.HwConfiguration.Isochron.ParameterChangedNotifications;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Isochron
{
    /// <summary>
    /// Announces changes of bus parameters (bus cycle, bus number) to the isochronous mode of a CPU.
    /// </summary>
    public static class IsochronUtility
    {
        /// <summary>Name of the generic method the announcement is sent as.</summary>
        public const string IsochronBusParameterChangedMethod = "IsochronBusParameterChanged";

        /// <summary>
        /// Sends the change as generic method "IsochronBusParameterChanged" to the object (arguments
        /// "IsochronParameter", "CpuName", "NewValue", "InputParameters"); the ACFs of its
        /// isochronous mode adapt their values.
        /// </summary>
        /// <param name="configObject">The CPU or the interface whose parameter changed.</param>
        /// <param name="inputParameters">What changed.</param>
        /// <param name="parameter">Which parameter changed; the bus cycle when not given.</param>
        /// <returns>true when a receiver handled the change (its return value true).</returns>
        public static bool BusParameterChanged(IConfigBase configObject, IBusParameterChangedInputParameters inputParameters,
            IsochronParameter parameter = IsochronParameter.BusCycle)
        {
            if (configObject == null || inputParameters == null)
            {
                return false;
            }

            IMethodData methodData = configObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = IsochronBusParameterChangedMethod;
            methodData.Arguments.Add("IsochronParameter", parameter);
            methodData.Arguments.Add("CpuName", inputParameters.CpuName);
            methodData.Arguments.Add("NewValue", inputParameters.Value);
            methodData.Arguments.Add("InputParameters", inputParameters);

            return configObject.BaseActions.CallMethod(methodData) && methodData.ReturnValue is bool handled && handled;
        }
    }
}
