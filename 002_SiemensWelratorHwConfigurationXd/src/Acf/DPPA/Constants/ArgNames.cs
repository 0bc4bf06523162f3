namespace Siemens.Welrator.HwConfiguration.Constants
{
    /// <summary>
    /// Argument names of the model methods the DP/PA master calls by name.
    /// </summary>
    internal static class ArgNames
    {
        public const string Object = "Object";

        public const string TypeOfObject = "TypeOfObject";
    }
}
