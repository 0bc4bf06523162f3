/*
 * Reads single values out of a bulk store by integer index.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal interface IBulkValueAccess
    {
        Value GetElement(int index);
    }
}
