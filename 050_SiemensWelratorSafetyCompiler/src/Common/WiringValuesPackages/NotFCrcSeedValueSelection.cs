namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    using Interface.FOM;
    using IFModule = global::Siemens.Welrator.Safety.Interface.FOM.IFModule;

    /// <summary>
    /// Value selector that always selects the value 1.
    /// </summary>
    internal class NotFCrcSeedValueSelection : DriverValueSelectionBase
    {
        /// <summary>
        /// Ignores the module entirely; the result is 1 for every module.
        /// </summary>
        protected override long GetValue(IFModule fModule)
        {
            return 1;
        }
    }
}
