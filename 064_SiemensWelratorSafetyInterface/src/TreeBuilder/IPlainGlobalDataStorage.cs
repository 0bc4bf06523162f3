/*
 * Pairs a Persist call with a settable StoredInconsistent flag.
 */
namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    internal interface IPlainGlobalDataStorage
    {
        void Persist();
        bool StoredInconsistent { get; set; }
    }
}
