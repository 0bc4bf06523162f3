/*
 * Maps an error type string to its description text.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    internal interface IErrorDescriptionProvider
    {
        string GetErrorDescription(string errorType);
    }
}
