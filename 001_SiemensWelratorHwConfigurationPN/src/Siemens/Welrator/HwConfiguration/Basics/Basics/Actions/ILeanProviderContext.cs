namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public interface ILeanProviderContext
    {
        /// <summary>The type of the attribute the provider is asked for (as the attribute is declared).</summary>
        System.Type Type { get; }

        /// <summary>The argument of the name the caller gave the lean method; false (and the default) where it gave none of the type.</summary>
        bool TryGetArgument<T>(string argumentName, out T value);
    }
}
