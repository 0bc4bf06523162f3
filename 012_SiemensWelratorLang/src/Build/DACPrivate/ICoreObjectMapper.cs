/*
 * Declares a two-way mapping between core objects and their byte-array ids.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Build.DACPrivate
{
    internal interface ICoreObjectMapper
    {
        ICoreObject TryGetCoreObject(byte[] id);
        byte[] TryGetCoreObjectId(ICoreObject coreObject);
    }
}
