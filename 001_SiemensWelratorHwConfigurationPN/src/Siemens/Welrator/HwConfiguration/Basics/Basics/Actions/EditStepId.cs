namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    /// <summary>The steps of an edit action handlers register for: the source of a value is changed first, then the edit is carried out.</summary>
    public enum EditStepId
    {
        ChangeSource = 2000,
        ExplicitExecution = 5000
    }
}
