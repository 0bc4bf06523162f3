/*
 * Contract exposing a single boolean query, IsIDeviceModus3.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface
{
    internal interface IAddressMappingCommonBLAspect
    {
        bool IsIDeviceModus3();
    }
}
