namespace Siemens.Welrator.Safety.UI
{
    public class AuthorizationEventArgs : System.EventArgs
    {
    }
}
