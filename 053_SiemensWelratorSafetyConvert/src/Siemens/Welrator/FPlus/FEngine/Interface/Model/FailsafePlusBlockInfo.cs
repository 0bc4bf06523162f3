namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    public enum FailsafePlusBlockInfo
    {
        CodeBlockData,
        DataBlockData
    }
}
