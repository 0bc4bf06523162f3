namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The older version's object type of the F-program's compilation information: the object the extension's relation
    /// leads to, whose counterpart in the current model takes the extension's attributes.
    /// </summary>
    public static class FailsafeCompilationInfo
    {
    }
}
