/*
 * Contract for setting an F-CPU's safety system version from a string.
 */
namespace Siemens.Welrator.Safety.Core.CommandTarget.Settings
{
    using Siemens.Welrator.Safety.Interface.FOM;

    internal interface ISafetyVersionHandler
    {
        void SetSafetyVersion(IFCpu fCpu, string versionString);
    }
}
