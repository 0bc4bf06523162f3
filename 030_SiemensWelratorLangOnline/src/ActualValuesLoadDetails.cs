namespace Siemens.Welrator.Lang.Online
{
    /// <summary>
    /// The actual values load details, as its users build and read it.
    /// </summary>
    public class ActualValuesLoadDetails
    {
    }
}
