/*
 * Runs the check-and-write step and reports success as a bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.NetWriter.Current.Impl
{
    interface IWriteData
    {
        bool CheckAndWrite();
    }
}
