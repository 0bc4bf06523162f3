/*
 * Looks up built-in data types by name on the current controller target, renaming the short form
 * LTOD to LTime_Of_Day before the lookup.
 */
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades
{
    internal sealed class DataTypeServiceFacade : IDataTypeServiceFacade
    {
        private readonly IControllerTargetProvider m_ControllerTargetProvider;
        private readonly IDataTypeService m_DataTypeService;

        public DataTypeServiceFacade(IControllerTargetProvider controllerTargetProvider, IDataTypeService dataTypeService)
        {
            m_ControllerTargetProvider = controllerTargetProvider;

            m_DataTypeService = dataTypeService;
        }

        public IBLBuildInDataType GetDataType(string dataType)
        {
            // Only this exact, case-sensitive spelling is renamed; every other name goes to
            // FindDataType unchanged.
            if (dataType == "LTOD")
            {
                dataType = "LTime_Of_Day";
            }

            return m_DataTypeService.FindDataType(m_ControllerTargetProvider.ControllerTarget, dataType);
        }
    }
}
