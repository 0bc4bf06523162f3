namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    /// <summary>The names of a signal's property adapters.</summary>
    public static class SignalPropertyAdapterNames
    {
        public const string MaxVisibleY = "MaxVisibleY";
        public const string MinVisibleY = "MinVisibleY";
        public const string BitSize = "BitSize";
    }
}
