namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    /// <summary>
    /// The steps of a create, paste or delete action the interface module ACFs register for: before the
    /// objects are deleted, and after the objects are created (as the other parts' ACFs number them).
    /// </summary>
    public enum ActionSteps
    {
        PreDelete = 1000,
        PostCreate = 9000
    }
}
