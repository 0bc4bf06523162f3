/*
 * One call without arguments that sets the F load objects to sync merge.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ISyncMessagesCreator
    {
        void SetAllFLoadObjectsToSyncMerge();
    }
}
