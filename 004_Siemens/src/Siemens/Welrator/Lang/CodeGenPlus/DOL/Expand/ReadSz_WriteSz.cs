/*
 * Declares two enums of offsets into reference storage structures; both share the same members and
 * values up to offset 16 and then differ.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.OperatorInstructions.Core.Compiler.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    internal enum RefToOneStorageStructureOffsets
    {
        /// <summary>
        /// The gaps between the values are 8, 1, 1, 2 and 4 up to 16, which bounds how wide each
        /// leading field can be.
        /// </summary>
        OffSig = 0, // TYPE_FAT_POINTER_DB_SIG 
        OffBloRe = 8, // type is relative
        OffBloFu = 9, // Function flags
        OffBloNo = 10, // BlockNumber
        OffOff = 12, // Offset
        StRefSiAndOffDynBds = 16,
        StRefDynSi = 68
    };

    internal enum RefToTwoStorageStructureOffsets
    {
        OffSig = 0, // TYPE_FAT_POINTER_DB_SIG 
        OffBloRe = 8, // type is relative
        OffBloFu = 9, // Function flags
        OffBloNo = 10, // BlockNumber
        OffOff = 12, // Offset
        /// <summary>
        /// From 16 on the layouts diverge: OffRet sits at 16 and the dynamic bounds start at 20,
        /// against 16 in the one-storage layout.
        /// </summary>
        OffRet = 16,
        StRefClassAndOffDynBds = 20
    };
}
