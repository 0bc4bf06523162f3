/*
 * Read-only contract whose only member gives a location's network number.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal.CrossReference
{
    [PublicUse]
    public interface ILocationInformation
    {
        int NetworkNumber { get; }
    }
}
