// Stands in for the system's OLE undo unit interface (a COM interface; no registry serves its interop), which the
// program imports into its services namespace: one step that an undo manager can undo or redo. The program only
// hands units back to their undo manager.
namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
    public interface IOleUndoUnit
    {
    }
}
