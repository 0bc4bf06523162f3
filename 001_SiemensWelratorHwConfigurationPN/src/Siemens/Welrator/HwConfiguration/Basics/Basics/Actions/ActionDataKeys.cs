namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The keys of custom arguments of action data: whether the objects are only shown, and the provider of the working context of the view.</summary>
    public static class ActionDataKeys
    {
        public const string ReadOnly = "ReadOnly";

        public const string WorkingContextProvider = "WorkingContextProvider";
    }
}
