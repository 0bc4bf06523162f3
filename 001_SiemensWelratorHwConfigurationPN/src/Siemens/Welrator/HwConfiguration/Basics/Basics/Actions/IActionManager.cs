namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>Runs an action on configuration objects: the objects' ACFs register steps, which run by ascending step number.</summary>
    public interface IActionManager
    {
        /// <summary>Whether the action only checks whether it could be done, and changes nothing.</summary>
        bool IsCheckOnly { get; }

        void RegisterForStep(int stepNumber, ActionStepCallback step);

        /// <summary>Runs the action on the objects of <paramref name="actionData"/>; false when it failed.</summary>
        bool Execute(IActionData actionData);
    }
}
