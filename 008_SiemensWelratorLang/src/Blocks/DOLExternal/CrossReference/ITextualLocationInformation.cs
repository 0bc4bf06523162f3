/*
 * Adds a Position to ILocationInformation, so a textual location carries a network number and a
 * position.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal.CrossReference
{
    [PublicUse]
    public interface ITextualLocationInformation : ILocationInformation
    {
        Position Position { get; }
    }
}
