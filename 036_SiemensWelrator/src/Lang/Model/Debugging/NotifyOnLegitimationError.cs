namespace Siemens.Welrator.Lang.Model.Debugging
{
    /// <summary>
    /// The notify on legitimation error, as its users build and read it.
    /// </summary>
    public class NotifyOnLegitimationError
    {
    }
}
