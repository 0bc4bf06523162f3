/*
 * Declares a single Flush operation that reports its outcome as a boolean.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlReader.V14.Impl
{
    internal interface IFlushDataV14
    {
        bool Flush();
    }
}
