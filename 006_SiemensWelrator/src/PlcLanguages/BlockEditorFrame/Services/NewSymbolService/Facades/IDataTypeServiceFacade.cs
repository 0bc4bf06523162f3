/*
 * Public facade that resolves a data type string into an IBLBuildInDataType through GetDataType.
 */
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades
{
    public interface IDataTypeServiceFacade
    {
        IBLBuildInDataType GetDataType(string dataTypeString);
    }
}
