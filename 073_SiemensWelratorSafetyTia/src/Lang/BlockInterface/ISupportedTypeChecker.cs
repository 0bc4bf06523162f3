namespace Siemens.Welrator.Safety.Tia.Lang.BlockInterface
{
    public interface ISupportedTypeChecker
    {
    }
}
