/*
 * Combined update-and-flush step of the V12 content update; returns success.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.UpdateV12Content.V12
{
    internal interface IUpdateAndFlushData
    {
        bool UpdateAndFlushData();
    }
}
