/*
 * Lets an object be marked as pre-deleted, lets that mark be undone, and reports the current
 * state.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    internal interface IPreDeletableFObject
    {
        void PreDelete();

        void UndoPreDelete();

        bool IsPreDeleted { get; }
    }
}
