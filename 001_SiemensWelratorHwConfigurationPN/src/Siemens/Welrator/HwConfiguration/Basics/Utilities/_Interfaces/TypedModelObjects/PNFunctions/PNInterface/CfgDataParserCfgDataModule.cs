namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface
{
    public class CfgDataParserCfgDataModule
    {
    }
}
