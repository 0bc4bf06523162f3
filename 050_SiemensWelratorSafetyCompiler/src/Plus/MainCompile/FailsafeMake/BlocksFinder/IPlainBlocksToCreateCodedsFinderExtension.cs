namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder
{
    public interface IPlainBlocksToCreateCodedsFinderExtension
    {
    }
}
