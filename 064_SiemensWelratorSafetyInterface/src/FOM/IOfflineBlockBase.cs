/*
 * Declares what every offline block of the F-program offers on top of ICommonBlockBase, IFObject
 * and IHasUnspecificCpu. This covers access to a block extension, header and naming data, the
 * block and compile interfaces with their compile units, compile state, library origin, a loadable
 * binary, idents and protection settings. Several members come in pairs, with a Has flag beside
 * the value it names: HasBlockExtension with BlockExtension, HasBlockLoadableBinary with
 * LoadableBinary, and HasBlockInfo with BlockInfo.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Common base of all offline blocks of the F-program.
    /// </summary>
    public interface IOfflineBlockBase : ICommonBlockBase, IFObject, IHasUnspecificCpu
    {
        bool HasBlockExtension { get; }

        IBlockExtension BlockExtension { get; }

        /// <summary>
        /// Generic access to the extension by type. T must be a reference type that implements
        /// IBlockExtension, such as IFBlockExtension.
        /// </summary>
        T GetBlockExtension<T>() where T : class, IBlockExtension;

        bool IsXp123CoverBlock { get; }

        bool IsBaseIdCoverBlock { get; }

        IBlockTimeStamps TimeStamps { get; }

        /// <summary>
        /// The name is settable here, while OriginalBlockNameStorage is read-only.
        /// CleanOriginalBlockName and HasOverwrittenOriginalBlockName act on the same original
        /// name.
        /// </summary>
        string OriginalBlockName { get; set; }

        string OriginalBlockNameStorage { get; }

        void CleanOriginalBlockName();

        bool HasOverwrittenOriginalBlockName { get; }

        string HeaderName { get; set; }

        string HeaderFamily { get; set; }

        string HeaderAuthor { get; set; }

        string Comment { get; set; }

        void MoveCommentToInvisiblePart();

        string BlockAbsoluteName { get; set; }

        IFolder Folder { get; }

        IBlockInterface BlockInterface { get; }

        ICompileInterface CompileInterface { get; }

        IEnumerable<IFCompileUnit> GetCompileUnits();

        /// <summary>
        /// Compile units are addressed by an int index, both when deleting and when inserting.
        /// </summary>
        void DeleteCompileUnitAt(int index);

        /// <summary>
        /// Takes the position and the programming language, and returns the IFCompileUnit for that
        /// position.
        /// </summary>
        IFCompileUnit InsertCompileUnitAt(int index, ProgrammingLanguage language);

        uint Rid { get; }

        bool UsedInFProgram { get; set; }

        bool HiddenFromUser { get; set; }

        string LibraryBlockComment { get; set; }

        ChangeState CompileState { get; set; }

        bool IsUpToDate { get; }

        bool HasExternalDependencyChange { get; }

        bool OriginateFromSystemLibrary { get; }

        /// <summary>
        /// Returns a bool and hands the library version GUID back through the out parameter, in the
        /// usual Try pattern.
        /// </summary>
        bool TryGetLibraryVersionGuid(out Guid versionGuid);

        IFBlockLoadableBinary LoadableBinary { get; }

        bool HasBlockLoadableBinary { get; }

        IIdentWrapper GetIdent(int refId);

        /// <summary>
        /// readjustStoredData defaults to false when the argument is left out.
        /// </summary>
        IFailsafeIdentManager RegisterIdentManager(bool readjustStoredData = false);

        bool IsSupportedInPlc { get; }

        bool IsUserKnowHowProtected { get; }

        IObjectTypeInfo TypeInfo { get; }

        bool FProtection { get; set; }

        string Checksum { get; }

        string HeaderVersion { get; set; }

        IFailsafeBlockInfo BlockInfo { get; }

        bool HasBlockInfo { get; }

        ProtectionMode ProtectionMode { get; set; }

        bool IsLocked { get; }

        bool UsePersistedBSignatureDescriptor { get; set; }

        IIecplObjectProtection ObjectProtection { get; }

        bool HasLibraryEnvironment { get; }
    }
}
