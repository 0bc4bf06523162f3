using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Internal instruction view for library proxies, version conflicts and symbol information
    /// needs.
    /// </summary>
    public interface IInstructionInternal : IInstruction
    {
        /// <summary>
        /// The default name of the instruction.
        /// </summary>
        [ReaderMode_CallAllowed()]
        string GetDefaultName();

        /// <summary>
        /// Returns a new parameter info built from the given one under newName.
        /// </summary>
        [ReaderMode_CallAllowed()]
        ILibraryParameterInfo CreateNewLibraryParameterInfo(ILibraryParameterInfo libraryParameterInfo, string newName);

        /// <summary>
        /// When it returns true, name and reqVersion describe the conflicting element and the
        /// version it requires.
        /// </summary>
        [ReaderMode_NoAllowed()]
        bool VersionConflictInfo(out string name, out string reqVersion);

        /// <summary>
        /// Symbol information path requirement for this instruction.
        /// </summary>
        [ReaderMode_ReadAllowed()]
        bool IsSymbolInformationPathRequired { get; }

        /// <summary>
        /// Symbol information requirement for this instruction.
        /// </summary>
        [ReaderMode_ReadAllowed()]
        bool IsSymbolInformationRequired { get; }

        /// <summary>
        /// Marked NoAllowed, so it must not be called in reader mode.
        /// </summary>
        [ReaderMode_NoAllowed()]
        ICoreObject GetLinkedLibraryProxy();

        /// <summary>
        /// Marked NoAllowed, so it must not be called in reader mode.
        /// </summary>
        [ReaderMode_NoAllowed()]
        ICoreObject GetProjectLibraryInstruction();

        /// <summary>
        /// True for instructions that are temporary built-ins.
        /// </summary>
        [ReaderMode_ReadAllowed()]
        bool IsTempBuiltInInstruction { get; }

        /// <summary>
        /// Marked NoAllowed, so it must not be called in reader mode.
        /// </summary>
        [ReaderMode_NoAllowed()]
        ILibraryElementServicesInternal LibraryElementServices { get; }
    }
}
