/*
 * Models a library element node with its identifiers and its versions, each addressable by a
 * version string. An ILibElementVersion carries display data (icon, multilingual name and
 * description), its own version and a list of library version strings. It can also prepare a
 * command from a command processor or fill instruction data.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public interface ILibElementNode : ILibNode
    {
        string Id { get; }
        string Guid { get; }
        string LibGuid { get; }
        ILibVersionCollection<ILibElementVersion> Versions { get; }
    }

    public interface ILibElementVersion
    {
        ImageResource Icon { get; }
        MultiLanguageString Name { get; }
        MultiLanguageString Description { get; }
        string Version { get; }
        IList<string> LibraryVersions { get; }

        Automation.CommonServices.ICommand PrepareCommand(Automation.CommonServices.ICommandProcessor processor);
        void PrepareInstructionData(BlockEditorFrame.IInstructionData instructionData);
    }
}
