namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>Runs a method on a lean object; false when the provider does not serve it.</summary>
    public interface ILeanMethodProvider
    {
        bool TryExecute(ILeanProviderContext context, IMethodData methodData);
    }
}
