namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    /// <summary>
    /// The groups of steps of an action: the code that runs before the action's main functions.
    /// </summary>
    public enum ActionFunctionGroup
    {
        PreCode = 1000
    }
}
