/*
 * Combined update-and-flush step for the From V12 path; returns success.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Impl
{
    internal interface IUpdateAndFlushData
    {
        bool UpdateAndFlushData();
    }
}
