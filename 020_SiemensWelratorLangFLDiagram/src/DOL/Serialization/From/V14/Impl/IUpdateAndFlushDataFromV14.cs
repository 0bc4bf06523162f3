/*
 * Runs the combined update-and-flush step and reports success as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Impl
{
    interface IUpdateAndFlushDataFromV14
    {
        bool UpdateAndFlushData();
    }
}
