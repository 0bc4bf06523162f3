namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>Names of method arguments: the identifier of the properties a method is asked about.</summary>
    public static class ArgumentNames
    {
        public const string IdentifierOfProperties = "IdentifierOfProperties";
    }
}
