namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The older version's object type of the F-program settings: the object the fail-safe information's relation leads
    /// to, whose counterpart in the current model takes the moved settings.
    /// </summary>
    public static class FailsafeProgramSettings
    {
    }
}
