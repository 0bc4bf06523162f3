/*
 * Combined update-and-flush step of the To V14 path; returns success.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl
{
    internal interface IUpdateAndFlushDataToV14
    {
        bool UpdateAndFlushData();
    }
}
