/*
 * Converts a byte-array id into a core object, and a core object back into its id.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    internal interface ICoreObjectSupport
    {
        ICoreObject TryGetCoreObject(byte[] id);
        byte[] TryGetCoreObjectId(ICoreObject coreObject);
    }
}
