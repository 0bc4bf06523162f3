namespace Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.MakeModel.MakeEntityProviders
{
    /// <summary>
    /// The hash calculator, as its users call it.
    /// </summary>
    public interface IHashCalculator
    {
        byte[] Calculate(string text);
    }
}
