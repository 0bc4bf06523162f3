namespace Siemens.Welrator.Lang.Build.DACPrivate.Data
{
    /// <summary>
    /// The make model of a target as the build stores it (as JSON) between makes; an empty one stands for a target not yet made.
    /// </summary>
    public class MakeModel
    {
    }
}
