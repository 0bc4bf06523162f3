/*
 * Declares lookup of a make dependency's data access by its byte-array id.
 */
namespace Siemens.Welrator.Lang.Build.DACPrivate
{
    internal interface ISplMakeDependencyDataAccessMapper
    {
        ISplMakeDependencyDataAccess TryGetDataAccess(byte[] id);
    }
}
