namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Clears TRef expando links held by the object.
    /// </summary>
    public interface ITRefExpandoCleanUp
    {
        void RemoveTRefExpandoLinks();
    }
}
