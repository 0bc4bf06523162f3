// Stands in for outside code no registry serves (Div.Andvari.Log): the kinds of inconsistency a consistency check logs,
// each the local id of its message (an error found, a correction made).
namespace Div.Andvari.Log
{
    public static class InconsistencyType
    {
        public const int error = 1;

        public const int correction = 2;
    }
}
