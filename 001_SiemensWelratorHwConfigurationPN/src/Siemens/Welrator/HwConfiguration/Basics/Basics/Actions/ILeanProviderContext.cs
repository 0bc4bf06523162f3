namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public interface ILeanProviderContext
    {
        /// <summary>The type of the attribute the provider is asked for (as the attribute is declared).</summary>
        System.Type Type { get; }
    }
}
