namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical
{
    public class ProjectProtectedStateChangedEventArgs : System.EventArgs
    {
    }
}
