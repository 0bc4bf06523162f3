namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>Groups of action steps by number; a step of a lower group runs first.</summary>
    public enum ActionFunctionGroup
    {
        /// <summary>Steps that prepare the action before any ACF's own step (the first of them at 999).</summary>
        PreCode = 100
    }
}
