/*
 * Adds internal operations to IIECPLObject for creating an instance data block and for handling
 * library block renames during import.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.ObjectFrame;

    public interface IIECPLObjectInternal : IIECPLObject
    {
        IDataBlock CreateInstanceDataBlock(string name, bool hasNamespace, bool symbolicAccessOnly = true, int number = -1, ICoreObject creationFolder = null);

        void HandleRenameLibBlockDuringImport();
    }
}
