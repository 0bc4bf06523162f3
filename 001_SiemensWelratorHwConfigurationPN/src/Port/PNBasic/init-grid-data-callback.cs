/*
 * Parameterless callback with no result, named for initialising grid data.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
    public delegate void InitGridDataCallback();
}
