namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    /// <summary>
    /// The steps of a property page's edit action ACFs register for: preparing the page (its controls are
    /// created), before the edit's values are changed.
    /// </summary>
    internal enum PropertyPageSteps
    {
        EditPrepare = 1000
    }
}
