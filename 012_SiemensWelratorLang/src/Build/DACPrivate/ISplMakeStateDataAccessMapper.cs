/*
 * Declares lookup of a make state's data access by its byte-array id.
 */
namespace Siemens.Welrator.Lang.Build.DACPrivate
{
    internal interface ISplMakeStateDataAccessMapper
    {
        ISplMakeStateDataAccess TryGetDataAccess(byte[] id);
    }
}
