using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Platform.Interfaces.DOLExternal.Types;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory {
    /// <summary>
    /// Internal factory for global access, trigger and local stack idents that take raw offsets and
    /// sizes.
    /// </summary>
    public interface IBaseIdentFactoryInternal {

        /// <summary>
        /// Factory method to create global access ident with given parameters.
        /// </summary>
        /// <param name="dbNumber">Absolute db number of accessed data block.</param>
        /// <param name="absOffset">Absolute offset in accessed data block.</param>
        /// <param name="bitSize">Bit size of accessed area in accessed data block.</param>
        /// <param name="dbArea">Area type (e.g. Instance Db) of accessed data block.</param>
        /// <param name="accessedType">BRIVOBEX type of the global resource accessed.</param>
        /// <param name="modifier">Differentiates complete use in contrast to bit usage of a BYTE, WORD or DWORD access.</param>
        /// <param name="isByteBoolAccess">Indicates whether BIT access is outside BOOL area.</param>
        /// <returns>Global access ident created.</returns>
        IGlobalAccess CreateGlobalAccess(int dbNumber,
            uint absOffset,
            uint bitSize,
            ParameterArea dbArea,
            Types.DOLExternal.TypeSystem.TypeClass accessedType,
            AccessModifier modifier,
            bool isByteBoolAccess = false);

        /// <summary>
        /// Factory method to create trigger ident for global bytes
        /// </summary>
        /// <param name="tisJobNo">Job number of the TIS access (starts with one)</param>
        /// <param name="offset">Absolute byte offset of the first accessed byte</param>
        /// <param name="bitSize">Amount of bit access</param>
        /// <returns> Trigger ident created.</returns>
        ITriggerGlobalBytes CreateTriggerGlobalBytes( uint tisJobNo, uint offset, uint bitSize );

        /// <summary>
        /// Create virtual resource accesses within local stack area.
        /// </summary>
        /// <param name="swType">spl sw type</param>
        /// <param name="bitSize">bit siz eof virtual resource</param>
        /// <param name="widestMemberSize">Specifies the size of the widest member contained by the interface.</param>
        /// <param name="lStackType">type of the interface, Default is used for localInstanceData if not set otherwise</param>
        /// <returns>interface access ident</returns>
        IInterfaceAccess CreateLStackAccess( Types.DOLExternal.TypeSystem.ISplSwType swType, uint bitSize, uint widestMemberSize, Siemens.Welrator.PlcLanguages.PLInternal.LocalStackStorageType lStackType = PlcLanguages.PLInternal.LocalStackStorageType.Default );
        

    }
}
