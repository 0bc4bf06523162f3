/*
 * Virtual device and virtual module domain objects inherit this single, parameterless Delete.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Cleaner
{
    internal interface IDxDomainObjectRemovable
    {
        void Delete();
    }
}
