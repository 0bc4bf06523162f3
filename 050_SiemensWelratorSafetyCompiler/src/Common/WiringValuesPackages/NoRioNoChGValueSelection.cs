/*
 * Yields 1 only when the module's F_Passivation and its ChannelPassivation are both zero, and 0
 * for any other combination; for example, F_Passivation 1 with ChannelPassivation 0 gives 0.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    using Interface.FOM;
    using IFModule = global::Siemens.Welrator.Safety.Interface.FOM.IFModule;

    /// <summary>
    /// Value selector for NCH_StandardNoRioNoChg type selection
    /// </summary>
    internal class NoRioNoChGValueSelection : DriverValueSelectionBase
    {
        /// <inheritdoc />
        protected override long GetValue(IFModule fModule)
        {
            if (fModule.ModuleInformationExtension.F_Passivation == 0 &&
                fModule.ModuleInformation.ChannelPassivation == 0)
            {
                return 1;
            }

            return 0;
        }
    }
}
