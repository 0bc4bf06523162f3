namespace Siemens.Welrator.Safety.Model
{
    public enum FModuleInfo
    {
        FModuleInfoToCoverFunctionBlock,
        FModuleInfoToSecondCoverFunctionBlock,
        FModuleInfoToSecondCoverInstanceDataBlock,
        FModuleInfosToBlockInfoDriverSchema
    }
}
