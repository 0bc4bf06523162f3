namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder
{
    // A product extension's finder (067's provider finder): FMake takes it with the resolved finders, the product
    // extender hands it out as a safety extension.
    public interface IPlainBlocksToCreateCodedsFinderExtension : IPlainBlocksToCreateCodedsFinder, Siemens.Welrator.Safety.Interface.ISafetyExtension
    {
    }
}
