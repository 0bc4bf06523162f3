namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    /// <summary>
    /// The steps of an exchange of an interface module: before the old module is deleted, and after the new
    /// one is created.
    /// </summary>
    public enum ActionStepNumber
    {
        ActionImPreDelete = 1000,
        ActionImPostCreation = 9000
    }
}
