namespace Siemens.Welrator.Safety.Tia.AccessControl.UMAC
{
    public interface IIdentity
    {
        /// <summary>
        /// The full name of the signed-in user.
        /// </summary>
        string FullName { get; }
    }
}
