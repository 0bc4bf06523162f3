namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>A step of an action that an ACF registers with the action manager (see <see cref="IActionManager.RegisterForStep"/>).</summary>
    public delegate void ActionStepCallback(int stepNumber, IActionData actionData);
}
