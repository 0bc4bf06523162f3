namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPublic
{
    /// <summary>
    /// Creates the data access (the writers) of the AS object model; the transformations name it as their data access factory.
    /// </summary>
    public static class AsomDataAccessFactory
    {
    }
}
