/*
 * Combined update-and-flush step for the To V12 path; returns success.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Impl
{
    internal interface IUpdateAndFlushData
    {
        bool UpdateAndFlushData();
    }
}
