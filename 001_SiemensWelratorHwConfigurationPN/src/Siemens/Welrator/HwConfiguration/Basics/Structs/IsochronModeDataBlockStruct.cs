namespace Siemens.Welrator.HwConfiguration.Basics.Structs
{
    public class IsochronModeDataBlockStruct
    {
    }
}
