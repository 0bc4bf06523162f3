/*
 * Reads values of members from snapshot data, either as text, as a bulk byte array of a given
 * length, or through a reader for one member.
 */
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    internal interface ISnapshotDataAccess
    {
        string GetValue(IMember member);
        byte[] GetBulkValue(IMember member, int byteCount);
        Siemens.Welrator.Lang.BlockInterface.Online.IValueReaderPrivate GetSnapshotReaderForMember(IMember member);
        void UpdateOffsetProvider(ISnapshotData snapshot);
    }
}
