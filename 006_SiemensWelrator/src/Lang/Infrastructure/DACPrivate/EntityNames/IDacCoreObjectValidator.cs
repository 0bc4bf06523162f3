/*
 * Declares two yes/no checks on an object: whether it is a master copy in a library, and whether
 * it is a versioned block in a library.
 */
namespace Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames
{
    internal interface IDacCoreObjectValidator
    {
        bool IsMasterCopyInLib();

        bool IsVersionedBlockInLib();
    }
}
