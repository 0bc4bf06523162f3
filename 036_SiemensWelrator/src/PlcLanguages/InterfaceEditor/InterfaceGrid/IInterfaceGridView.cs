/*
 * Extends the interface grid collection with view-level state: HMI access flags, a
 * paste-in-progress flag, the member root, the underlying domain grid and whether empty rows may
 * be inserted.
 */
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.InterfaceGrid
{
    public interface IInterfaceGridView : IInterfaceGridCollection
    {
        bool SetHMIAccessible { get; }
        bool SetHMIWritable { get; }

        bool PasteActionActive { get; set; }

        IMemberRoot MemberRoot { get; }
        IDomainGrid DomainGrid { get; }
        bool AllowInsertEmptyRow { get; set; }
        bool IsChangeAllowed();
    }
}
