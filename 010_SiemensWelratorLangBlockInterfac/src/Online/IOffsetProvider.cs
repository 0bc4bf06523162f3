/*
 * Gives the SnapshotOffset of a block interface member.
 */
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    internal interface IOffsetProvider
    {
        SnapshotOffset GetOffset(IMember member);
    }
}
