using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    /// <summary>
    /// ICommonValuePackagesFactoryInternal
    /// </summary>
    internal interface ICommonValuePackagesFactoryInternal
    {
        /// <summary>
        /// CreateProgramValueSelector
        /// </summary>
        ValueSelectorBase CreateProgramValueSelector(IFProgram fProgram);

        /// <summary>
        /// CreateRuntimegroupValueSelector
        /// </summary>
        ValueSelectorBase CreateRuntimegroupValueSelector(IFRuntimegroup fRuntimegroup);

        /// <summary>
        /// CreateModuleValueSelector
        /// </summary>
        ValueSelectorBase CreateModuleValueSelector(IFModule fModule);

        /// <summary>
        /// CreateCommunicationValueSelector
        /// </summary>
        ValueSelectorBase CreateCommunicationValueSelector(IFCommunication communication);
    }
}
