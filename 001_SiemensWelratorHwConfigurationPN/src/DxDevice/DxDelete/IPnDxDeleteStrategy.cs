/*
 * Every strategy the delete builder creates is run through the parameterless ExecuteStrategy.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete
{
    internal interface IPnDxDeleteStrategy
    {
        void ExecuteStrategy();
    }
}
