/*
 * Index information versions; V1 is pinned to zero, so it is the default.
 */
namespace Siemens.Welrator.Lang.CrossReference.Services.IndexInformation
{
    internal enum IdxVersion
    {
        V1 = 0,
        V2
    }
}
