namespace Siemens.Welrator.Lang.IdentManager
{
    /// <summary>
    /// The welrator storage, as its users build and read it.
    /// </summary>
    public class WelratorStorage
    {
    }
}
